/*
 * Shows a sentence built from the Info template with the Recommendation value inserted in bold
 * white. A change to either dependency property runs the shared callback, which rebuilds the
 * TextBlock's inlines from scratch. Until both values are non-empty the control stays blank.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
 
namespace Common.Filters.UserControls
{
    public class EffectRecommendation : TextBlock
    {
        public static readonly DependencyProperty RecommendationProperty = DependencyProperty.Register(nameof(Recommendation), typeof(string), typeof(EffectRecommendation),
            new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnTextChanged)));
 
        public string Info
        {
            get => (string)GetValue(InfoProperty);
            set => SetValue(InfoProperty, value);
        }
 
        public string Recommendation
        {
            get => (string)GetValue(RecommendationProperty);
            set => SetValue(RecommendationProperty, value);
        }
       
 
        public static readonly DependencyProperty InfoProperty = DependencyProperty.Register(nameof(Info), typeof(string), typeof(EffectRecommendation),
            new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnTextChanged)));      
 
       
        private static void OnTextChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            EffectRecommendation rich = dp as EffectRecommendation;
            if (rich != null)
            {
                rich.ChangeText();
            }
        }
 
        private void ChangeText()
        {
            // Removes any local Text value so that only the inlines built below are shown.
            ClearValue(TextProperty);
            this.Inlines.Clear();
 
            if (!String.IsNullOrEmpty(this.Info) && !String.IsNullOrEmpty(this.Recommendation))
            {
                // If Info has no "{", IndexOf returns -1 and Substring throws. The empty catch
                // swallows this before anything is added, so the control stays blank.
                try
                {
                    // Example: Info "Try {x} now" gives begin "Try " and end " now", and
                    // Recommendation replaces "{x}". Only the first "{" and the first "}" are
                    // used.
                    string begin = Info.Substring(0, Info.IndexOf("{"));
                    int endStart = Info.IndexOf("}") + 1;
                    string end = Info.Substring(endStart, Info.Length - endStart);
                   
                    this.Inlines.Add(begin);
                   
                    this.Inlines.Add(new Run()
                    {
                        Text = Recommendation,
                        FontWeight = FontWeights.Bold,
                        Foreground = new SolidColorBrush(Colors.White)
                    });
                    this.Inlines.Add(end);
                }
                catch { }
            }
        }
    }
}
