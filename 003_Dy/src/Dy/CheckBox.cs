/*
 * CheckBox is an Input with on and off shape names, an inner class string and a display mode; its
 * checked state is stored in the inherited Value string.
 */
using System;
using System.Web;

namespace Dy
{
    public class CheckBox:Input
    {

        public CheckBox() 
        {
            Height = "01";
            BlockIsParent = true;
            Mode = CheckBoxMode.ShowAll;
            OnShape = "on";
            OffShape = "off";
            InnerClass = "  f f-r f-at f-cc f-js ";
        }


        public string Height { get; set; }

        public bool IsPoint { get; set; }

		public bool Checked
		{
			get
			{
				// Reads Value through the To<bool> extension, passing false as its argument.
				return  Value.To<bool>(false);
			}
			set {
				
				// bool.ToString() writes "True" or "False" into Value.
				Value = value.ToString();
			}
		}


        public string OnShape { get; set; }
        public string OffShape { get; set; }
        public string InnerClass { get; set; }
		

        public CheckBoxMode Mode { get; set; }

    }
}
