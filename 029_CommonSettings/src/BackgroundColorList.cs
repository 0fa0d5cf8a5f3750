/*
 * Builds an observable list of the five preset background brushes, ordered from darkest to white.
 * Each entry's name comes from BackgroundColors.ConvertToString. When a converter function is
 * passed, the name is run through it before the entry is added.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Common.Settings
{
    public class BackgroundColorList : ObservableCollection<BackgroundColor>
    {
        public BackgroundColorList(Func<string, string> convertName = null)
        {
            AddItem(BackgroundColors.Dark, convertName);
            AddItem(BackgroundColors.DarkGray, convertName);
            AddItem(BackgroundColors.Gray, convertName);
            AddItem(BackgroundColors.LightGray, convertName);
            AddItem(BackgroundColors.White, convertName);
        }

        /// <summary>
        /// A null convertName leaves the built-in name, such as "Dark Gray", unchanged.
        /// </summary>
        private void AddItem(SolidColorBrush backgroundColor, Func<string, string> convertName = null)
        {
            var name = BackgroundColors.ConvertToString(backgroundColor);
            if (convertName != null)
            {
                name = convertName.Invoke(name);
            }

            Add(new BackgroundColor(name, backgroundColor));
        }
    }
}
