/*
 * Pairs a 500px category value with a title passed through Translate; Id is the enum's integer,
 * e.g. 29 for Aerial, and is what gets uploaded.
 */
using Common.Sharing.Enums;
using Common.Infrastructure.Common.Extensions;
using Common.Localizer.Helpers;
using Common.Core.Helpers;

namespace Common.Sharing.DataModels
{
    public class CategoryDataModel
    {
        public FiveHundredPxCategoriesEnum Category { get; }
        public int Id { get { return (int)Category; } }
        public string Title { get; }

        public CategoryDataModel(FiveHundredPxCategoriesEnum category, string title)
        {
            Category = category;
            Title = title.Translate();
        }

    }
}
