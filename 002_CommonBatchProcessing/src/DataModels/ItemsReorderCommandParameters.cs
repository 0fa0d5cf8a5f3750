/*
 * Pairs the item being moved with the item it was moved over, both untyped, as one command
 * parameter.
 */
namespace Common.BatchProcessing.DataModels
{
    public class ItemsReorderCommandParameters
    {
        public object Item { get; set; }
        public object MovedOver { get; set; }

        public ItemsReorderCommandParameters(
            object item,
            object movedOver)
        {
            Item = item;
            MovedOver = movedOver;
        }
    }
}
