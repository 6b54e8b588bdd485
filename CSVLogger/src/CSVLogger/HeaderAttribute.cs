/*
 * Attaches a required, non-empty column title to a code element; LogMessage.GetHeader casts each
 * public property's first custom attribute to this type to name its CSV column.
 */
using System;

namespace CSVLogger
{
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    public sealed class HeaderAttribute : Attribute
    {
        private readonly string _text;

        public HeaderAttribute(string text)
        {
            if (String.IsNullOrEmpty(text))
            {
                throw new ArgumentException("\"text\" is required.");
            }

            _text = text;
        }

        public string Text
        {
            get { return _text; }
        }
    }
}
