namespace Common.Core.DataModels
{
    /// <summary>
    /// Class describes preset
    /// </summary>
    public class GroupPreset
    {
        #region Public Properties

        /// <summary>
        /// Id of preset
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Name of preset
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Holds the name before translation, so lookups stay stable whatever the UI language.
        /// </summary>
        public string OriginalName { get; }

        public bool IsHidden { get; }
        
        /// <summary>
        /// Flag what the preset can delete
        /// </summary>
        public bool IsCanDelete { get; }
        
        /// <summary>
        /// Flag what the preset is standart
        /// </summary>
        public bool IsStandartPreset { get; }

        /// <summary>
        /// Path to image
        /// </summary>
        public string PathToImage { get; }

        /// <summary>
        /// Path to Presets group
        /// </summary>
        public string PathToPresetsGroup { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// The path to the presets group defaults to an empty string, not null.
        /// </summary>
        public GroupPreset(int id, string name, bool isStandartPreset, bool isHidden, bool isCanDelete, string pathToImage, bool isTranslationNeeded = false, string pathToPresetsGroup = "")
        {
            Id = id;
            // Name is translated once at construction; a later change of language does not update
            // it.
            Name = isTranslationNeeded ? Common.Localizer.Helpers.TranslatorExtension.Translate(name) : name;
            OriginalName = name;
            IsHidden = isHidden;
            IsStandartPreset = isStandartPreset;
            IsCanDelete = isCanDelete;
            PathToImage = pathToImage;
            PathToPresetsGroup = pathToPresetsGroup;
        }

        #endregion
    }
}
