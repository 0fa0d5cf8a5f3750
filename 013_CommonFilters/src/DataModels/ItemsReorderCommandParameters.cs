/*
 * Carries two untyped objects, Item and MovedOver, together as one reorder command parameter.
 */
namespace Common.Filters.DataModels
{
    public class ItemsReorderCommandParameters
    {
        public ItemsReorderCommandParameters(object item, object movedOver)
        {
            Item = item;
            MovedOver = movedOver;
        }

        public object Item { get; set; }
        public object MovedOver { get; set; }
    }
}
