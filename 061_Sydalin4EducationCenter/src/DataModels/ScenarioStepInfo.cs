using System.Windows;
using Sydalin4.EducationCenter.Enums;

namespace Sydalin4.EducationCenter.DataModels
{
    /// <summary> Data mode with current tutorial's parameters. </summary>
    public class ScenarioStepInfo
    {
        /// <summary> Init new instance of ScenarioStepInfo. </summary>
        /// <param name="currentRect"> Rect of element. </param>
        /// <param name="textPoint"> Start point for popup. </param>
        /// <param name="arrowPoint"> Start point for pointer. </param>
        /// <param name="arrowOrientation"> Current orientation. </param>
        /// <param name="text"> Main text for step. </param>
        public ScenarioStepInfo(Rect currentRect, Point textPoint, Point arrowPoint, OrientationEnum arrowOrientation, string text, string stepName)
        {
            CurrentRect = currentRect;
            TextPoint = textPoint;
            ArrowPoint = arrowPoint;
            ArrowOrientation = arrowOrientation;
            Text = text;
            StepName = stepName;
        }

        /// <summary> Rect of element. </summary>
        public Rect CurrentRect { get; }

        /// <summary> Start point for popup. </summary>
        public Point TextPoint { get; }

        /// <summary> Start point for pointer. </summary>
        public Point ArrowPoint { get; }

        /// <summary> Current orientation. </summary>
        public OrientationEnum ArrowOrientation { get; }

        /// <summary> Main text for step. </summary>
        public string Text { get; }

        /// <summary> Name of step. </summary>
        public string StepName { get; }
    }
}
