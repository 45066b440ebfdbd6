using System;
using Common.Interfaces;

namespace Common
{
    /// <summary>
    /// Hand-made element text with no escaping. A value containing '&lt;', '&gt;' or '&amp;' is
    /// written as is.
    /// </summary>
    public class XMLElement : ISerialize
    {
        /* Private Fields */
        private string name;
        private string key;
        private object elementValue;

        /* Public Properties */
        #region Public Properties

        /// <summary>
        /// Gets and sets the element name. 
        /// </summary>
        public string Name
        {
            set { name = value; }
            get { return name; }
        }

        /// <summary>
        /// Gets and sets the element key.
        /// </summary>
        public string Key
        {
            set { key = value; }
            get { return key; }
        }

        /// <summary>
        /// Gets and sets the element value.
        /// </summary>
        public object ElementValue
        {
            set { elementValue = value; }
            get { return elementValue; }
        }
        #endregion End of Public Properties

        #region Public Constructors
        public XMLElement()
        {
        }
        #endregion End of Public Constructors

        #region Abstract Method Implementation

        /// <summary>
        /// Serializes the element into string.
        /// </summary>
        /// <returns>Serialized string</returns>
        public string Serialize()
        {
            string retValue;

            try
            {
                /*If key and name are same, then do not include ID in element starting tage*/
                if (Key == Name)
                {
                    // A null ElementValue is formatted as empty content.
                    retValue = string.Format("<{0}>{1}</{2}>\n", Name, ElementValue, Name);
                }
                else
                {
                    retValue = string.Format("<{0} ID =\"{1}\">{2}</{3}>\n", Name, Key, ElementValue, Name);
                }
            }
            catch
            {
                retValue = string.Empty;
            }

            return retValue;
        }

        /// <summary>
        /// DeSerializes the string into element.
        /// </summary>
        /// <param name="xmlString">Serialized string.</param>
        public void DeSerialize(string xmlString)     //deserializing called internally
        {
            int lowerBound = 0, upperBound = 0, lengthOfName = 0;
            // A malformed string keeps whatever fields were set before the failure, and nothing is
            // reported.
            try
            {
                /* If ID is been included in element starting tag then the starting tage would be
                   the string between '<' and ' ID' 
                   else the starting tag would be the string between '<' and '>' */ 
                if (xmlString.IndexOf("ID=", 0) == -1 && xmlString.IndexOf("ID =", 0) == -1)
                {
                    lowerBound = xmlString.IndexOf("<", 0) + 1;
                    upperBound = xmlString.IndexOf(">");
                    lengthOfName = upperBound - lowerBound;
                    Name = xmlString.Substring(lowerBound, lengthOfName);
                    Key = Name;
                }
                else
                {
                    // Example: for <A ID="k1">v</A> the key spans from after the first quote up to
                    // '>', and dropping the last character removes the closing quote to give "k1".
                    // Name is the text before the space that precedes ID, "A".
                    lowerBound = xmlString.IndexOf("\"", 0) + 1;
                    upperBound = xmlString.IndexOf(">");
                    lengthOfName = upperBound - lowerBound;

                    Key = xmlString.Substring(lowerBound);
                    Key = Key.Substring(0, lengthOfName - 1);

                    lowerBound = xmlString.IndexOf("<", 0) + 1;
                    upperBound = xmlString.IndexOf(" ID");
                    lengthOfName = upperBound - lowerBound;
                    Name = xmlString.Substring(lowerBound, lengthOfName);
                }
                //Element value is the value between '>' and '</'
                lowerBound = xmlString.IndexOf(">", 0) + 1;
                upperBound = xmlString.IndexOf("</");
                lengthOfName = upperBound - lowerBound;
                ElementValue = xmlString.Substring(lowerBound, lengthOfName);

                Console.WriteLine("");

            }
            catch
            {

            }
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        public void DeSerialize(XMLNode xmlNode) { }
        #endregion
        public XMLNode CreateXMLStructure() { return null;}
    }
}
