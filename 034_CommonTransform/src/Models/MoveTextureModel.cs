namespace Common.Transform.Models
{
    /// <summary>
    /// State of the move-texture tool, kept as one instance for the application. The application
    /// registers it; no caller reads members from it yet.
    /// </summary>
    public class MoveTextureModel
    {
    }
}
