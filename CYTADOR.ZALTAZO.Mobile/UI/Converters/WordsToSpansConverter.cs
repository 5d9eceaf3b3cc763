/*
 * Splits a phrase on single spaces into bold spans, one per word, with a trailing space on every
 * word but the last so the text reads as before; other values pass through unchanged.
 */
using System;
using System.Globalization;
using System.Linq;
using Lucene.Net.Util;

namespace CYTADOR.ZALTAZO.Mobile.UI.Converters
{
    public class WordsToSpansConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string phrase)
            {
                // Double spaces give empty words: "Engine  Light" becomes "Engine ", " " and
                // "Light".
                string[] words = phrase.Split(' ');
                Span[] spanArray = new Span[words.Length];

                for (int i = 0; i < words.Length; i++)
                {
                    string textValue = string.Empty;
                    bool isLastItem = i == words.Length - 1;

                    textValue = words[i];
                    if (!isLastItem)
                    {
                        textValue += " ";
                    }

                    spanArray[i] = new Span
                    {
                        Text = textValue,
                        FontAttributes = FontAttributes.Bold
                    };
                }

                var formattedString = new FormattedString();
                // Split always returns at least one element, so an empty phrase still yields one
                // empty span.
                if (spanArray.Any()) formattedString.Spans.AddRange(spanArray);
                return formattedString;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
