/*
 * Event-argument types that carry a preset item model, and sometimes extra data, from the code
 * that raises preset events to the handlers. Three of them extend PresetEventArgs with a position,
 * an amount or a preview image. PresetsEventArgs carries a whole set of presets with a group id
 * and a TypeUpdate marker instead.
 */
using Common.PresetsList.Models;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Common.PresetsList.PresetListEventArgs {
    public class AddedPresetEventArgs : PresetEventArgs {
        public int Position { get; private set; }
        public AddedPresetEventArgs(PresetItemModel model, int position) : base(model) {
            Position = position;
        }
    }

    /// <summary>
    /// Adds a double amount to the model, set once in the constructor.
    /// </summary>
    public class AmountPresetEventAgrs : PresetEventArgs {
        public double Amount { get; private set; }

        public AmountPresetEventAgrs(PresetItemModel model, double amount) : base(model) {
            Amount = amount;
        }
    }

    /// <summary>
    /// Derives from EventArgs directly rather than from PresetEventArgs, because it carries a
    /// sequence of presets instead of a single model.
    /// </summary>
    public class PresetsEventArgs : EventArgs {

        public enum TypeUpdate {
            Update,
            New
        }

        public TypeUpdate Type { get; private set; }

        public IEnumerable<PresetItemModel> Presets { get; private set; }

        public int IdGroup { get; private set; }

        public PresetsEventArgs(IEnumerable<PresetItemModel> presets, int idGroup, TypeUpdate type) {
            Presets = presets;
            IdGroup = idGroup;
            Type = type;
        }
    }

    public class PreviewEventArgs : PresetEventArgs {
        public ImageSource Preview { get; private set; }
        public PreviewEventArgs(PresetItemModel model, ImageSource image) : base(model) {
            Preview = image;
        }
    }

    /// <summary>
    /// Base for the single-model argument types. Every property in these classes has a private
    /// setter and is assigned only in a constructor, so none of this code changes an instance after
    /// it is created.
    /// </summary>
    public class PresetEventArgs {
        public PresetItemModel Model { get; private set; }
        public PresetEventArgs(PresetItemModel model) {
            Model = model;
        }
    }
}
