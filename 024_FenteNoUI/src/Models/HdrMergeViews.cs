/*
 * Holds two view keys, HDRBrackets and Processing, each returning its own name. It also holds one
 * shared name-to-Type dictionary that starts empty for callers to fill.
 */
using System;
using System.Collections.Generic;

namespace FenteNo.UI.Models
{
    public static class HdrMergeViews
    {
        public static string HDRBrackets
        {
            get
            {
                return "HDRBrackets";
            }
        }

        public static string Processing
        {
            get
            {
                return "Processing";
            }
        }

        public static Dictionary<string, Type> ViewsDictionary { get; }

        static HdrMergeViews()
        {
            ViewsDictionary = new Dictionary<string, Type>();
        }
    }
}
