/*
 * Turns the entries of a string-to-string dictionary into ints, floats, booleans, lists and
 * Identifier objects, returning 0, false or empty results instead of throwing when a key is
 * missing or a value does not parse. Most getters first reject a null or empty key with a debug
 * log, then look the key up and buffer an info message naming the source when it is absent. The
 * list getters build on GetStringValue and split its text on fixed separator characters. All
 * number parsing goes through the two private helpers at the end, which use the invariant culture.
 */
using System;
using System.Collections.Generic;

namespace Interplanetary
{
    public class DataTable
    {
        private Dictionary<string,string> m_data;
        private string m_sourceName;
        private Log m_logger;

        public DataTable(Dictionary<string,string> data, string sourceName)
        {
            m_data = data;
            m_logger = new Log("data_table");
            m_sourceName = sourceName;
        }

        /// <summary>
        /// Returns true only when the key is present and its value is non-empty, so a key mapped to
        /// an empty string counts as having no data.
        /// </summary>
        public bool ContainsDataFor(string key)
        {
            bool answer = false;
            if (m_data.ContainsKey(key) && !String.IsNullOrEmpty(m_data[key]))
            { 
                answer = true;
            }
            return answer;
        }

        /// <summary>
        /// Returns 0 both for a missing key and for text that fails to parse, so a stored 0 cannot
        /// be told apart from absent data without calling ContainsDataFor first.
        /// </summary>
        public int GetIntValue(string key)
        {
            int value = 0;
            if (!String.IsNullOrEmpty(key))
            {
                string dataPiece = String.Empty;
                if (m_data.TryGetValue(key, out dataPiece))
                {
                    value = parseStringToInt(dataPiece);
                }
                else
                {
                    m_logger.BufferInfo("Data from " + m_sourceName + " not found for a value of " + key + ".");
                }
            }
            else
            {
                m_logger.LogDebug("Tried to look up values from a dictionary with a null key. This should never happen, there is a bug in the code. Give a code monkey a banana so they'll fix it.");
            }
            return value;
        }

        public List<int> GetIntCollection(string key)
        {
            List<int> ints = new List<int>();

            if (!String.IsNullOrEmpty(key))
            {
                // GetStringValue returns null for a missing key, which the coalesce turns into an
                // empty string so Split never runs on null.
                string stringOfInts = GetStringValue(key) ?? String.Empty;
                char[] separators = new char[] { ',', '.', '/', '\\'};
                // The '.' separator means a decimal point also splits: "1.5,2" gives [1, 5, 2]. An
                // empty string splits into one empty entry, which parses to 0 without a warning,
                // so a missing key yields [0] rather than an empty list.
                string[] intAsStrings = stringOfInts.Split(separators);

                foreach (var intAsString in intAsStrings)
                {
                    int i = parseStringToInt(intAsString);
                    ints.Add(i);
                }
            }
            else
            {
                m_logger.LogDebug("Tried to look up values from a dictionary with a null key. This should never happen, there is a bug in the code. Give a code monkey a banana so they'll fix it.");
            }
            return ints;
        }

        public string GetStringValue(string key)
        {
            string value = String.Empty;
            if (!String.IsNullOrEmpty(key))
            {
                // On a miss, TryGetValue overwrites value with null, so a missing key returns null
                // and the String.Empty initialiser survives only for a null or empty key.
                if (!m_data.TryGetValue(key, out value))
                {
                    m_logger.BufferInfo("Data from " + m_sourceName + " not found for a value of " + key + ".");
                }
            }
            else
            {
                m_logger.LogDebug("Tried to look up values from a dictionary with a null key. This should never happen, there is a bug in the code. Give a code monkey a banana so they'll fix it.");
            }
            return value;
        }

        public List<string> GetStringCollection(string key)
        {
            List<string> strings = new List<string>();
            if (!String.IsNullOrEmpty(key))
            {
                string stringOfStrings = GetStringValue(key);
                // Unlike the int version, a missing or empty value gives an empty list. Split
                // keeps empty entries, so "a,,b" gives ["a", "", "b"].
                if (!String.IsNullOrEmpty(stringOfStrings))
                {
                    char[] separators = new char[] {',','.','/','\\'};
                    string[] valueAsStrings = stringOfStrings.Split(separators);
                    strings.InsertRange(0,valueAsStrings);
                }
            }
            else
            {
                m_logger.LogDebug("Tried to look up values from a dictionary with a null key. This should never happen, there is a bug in the code. Ask a programmer nicely and maybe they'll fix it.");
            }
            return strings;
        }

        /// <summary>
        /// Unlike GetIntValue, a missing key here returns 0 without any log message.
        /// </summary>
        public float GetFloatValue(string key)
        {
            float value = 0;
            if (!String.IsNullOrEmpty(key))
            {
                string dataPiece = String.Empty;
                if (m_data.TryGetValue(key, out dataPiece))
                {
                    value = parseStringToFloat(dataPiece);
                }
            }
            else
            {
                m_logger.LogDebug("Tried to look up values from a dictionary with a null key. This should never happen, there is a bug in the code. Give a code monkey a banana so they'll fix it.");
            }
            return value;
        }

        public List<float> GetFloatCollection(string key)
        {
            List<float> floats = new List<float>();
            if (!String.IsNullOrEmpty(key))
            {
                string stringOfFloats = GetStringValue(key) ?? String.Empty;
                // Only slashes separate entries, since parseStringToFloat reads '.' as the decimal
                // point and ',' as a thousands separator: "1.5/2,000" gives [1.5, 2000]. A missing
                // key yields [0].
                char[] separators = new char[] { '/', '\\'};
                string[] floatAsStrings = stringOfFloats.Split(separators);

                foreach (var floatAsString in floatAsStrings)
                {
                    float f = parseStringToFloat(floatAsString);
                    floats.Add(f);
                }
            }
            else
            {
                m_logger.LogDebug("Tried to look up values from a dictionary with a null key. This should never happen, there is a bug in the code. Bribe your nearest code monkey with a banana so they'll fix it.");
            }
            return floats;
        }

        public bool GetBooleanValue(string key)
        {
            bool answer = true;
            if (!String.IsNullOrEmpty(key))
            {
                string valueAsString = String.Empty;
                // A present value is false only when it is empty or parses as the integer 0, so
                // "0" and "" give false while "1" or "2" stay true. A missing key gives false.
                if (m_data.TryGetValue(key, out valueAsString))
                {
                    int valueAsInt = 0;
                    if (String.IsNullOrEmpty(valueAsString))
                    {
                        answer = false;
                    }
                    else if (Int32.TryParse(valueAsString, out valueAsInt) && valueAsInt == 0)
                    {
                        answer = false;
                    }

                }
                else
                {
                    m_logger.BufferInfo("Data from " + m_sourceName + " not found for a value of " + key + ".");
                    answer = false;
                }
            }
            else
            {
                m_logger.LogDebug("Tried to look up values from a dictionary with a null key. This should never happen, there is a bug in the code. Give a code monkey a banana so they'll fix it.");
            }
            return answer;
        }

        public Identifier GetIDValue(string key)
        {
            Identifier id = null;
            string data = String.Empty;

            // No key check is made here; on a miss data becomes null and the Identifier is still
            // built from it after the info message.
            if (!m_data.TryGetValue(key, out data))
            {
                m_logger.BufferInfo("Data from " + m_sourceName + " not found for a value of " + key + ".");
            }

            id = new Identifier(data);

            return id;
        }

        private int parseStringToInt(string integerAsString)
        {
            int value = 0;
            // NumberStyles.Integer allows surrounding whitespace and a leading sign, so " -3"
            // parses to -3.
            if (!Int32.TryParse(integerAsString, System.Globalization.NumberStyles.Integer, 
                System.Globalization.CultureInfo.InvariantCulture, out value)
                && !String.IsNullOrEmpty(integerAsString))
            {
                m_logger.BufferWarning("Parsing data from " + m_sourceName + " failed. Check the formatting of the numbers in the source. Tried to convert following string into an integer: " + integerAsString + ".");
            }
            return value;
        }

        private float parseStringToFloat(string floatAsString)
        {
            float value = 0;
            // Float plus AllowThousands under the invariant culture accepts exponents and comma
            // grouping, so "1,000.5" gives 1000.5 and "2e3" gives 2000; failure returns 0.
            if (!Single.TryParse(floatAsString, System.Globalization.NumberStyles.Float
                | System.Globalization.NumberStyles.AllowThousands
                , System.Globalization.CultureInfo.InvariantCulture, out value)
                && !String.IsNullOrEmpty(floatAsString))
            {
                m_logger.BufferWarning("Parsing data from " + m_sourceName + " failed. Check the formatting of the numbers in the source. Tried to convert following string into an integer: " + floatAsString + ".");
            }
            return value;
        }
    }
}
