using System;
using System.Collections.Generic;

namespace ScriptTrainer
{
    public static class Extensions
    {
        /// <summary>
        /// Splits a description into its lines, and each line into pieces of at most maxLength
        /// characters; an empty line stays one line.
        /// </summary>
        public static List<string> ParseDescription(this string description, int maxLength)
        {
            List<string> lines = new List<string>();
            foreach (string line in description.Split('\n'))
            {
                for (int i = 0; i == 0 || i < line.Length; i += maxLength)
                {
                    lines.Add(line.Substring(i, Math.Min(maxLength, line.Length - i)));
                }
            }
            return lines;
        }
    }
}
