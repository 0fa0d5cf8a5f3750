using System.Collections.Generic;

namespace Common.Web.Cloud.DataModels
{
    /// <summary>
    /// The cloud API's list answer: the items under "items".
    /// </summary>
    public class ItemsWrapper<T>
    {
        public List<T> Items { get; set; }
    }
}
