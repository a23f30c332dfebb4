/*
 * A bindable list of label strings whose text form is a short preview of its entries.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.CommonCF.Collections;
using Core.Api.Platforms;
using Core.Api.Attributes;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
    public class LabelsList : System.ComponentModel.BindingList<string>
    {

        public LabelsList()
        {
        }
        public LabelsList(IList<string> list)
            : base(list)
        {
        }

        public string DisplayName
        {
            get
            {
                return ToString();
            }
        }
        public override string ToString()
        {
            // Joins at most the first three non-empty entries with commas: ["a", "", "b", "c",
            // "d"] gives "a,b,c", and an empty list gives an empty string.
            if (this.Items.Any())
                return string.Join(",", this.Where(item => !string.IsNullOrEmpty(item)).Take(3).ToArray());

            return String.Empty;
        }
    }
}
