/*
 * Plain data shapes with no logic beyond defaults. ColumnItem holds two integers, a long, three
 * flags, a text term and a nested General record. General, Detail and Comment each extend
 * XListResultBase with text fields.
 */
using Lorvebex.Resources;
using Ralvito;
using System;
using System.Web;

namespace Blog
{
    public class ColumnItem
    {
        public ColumnItem()
        {
            // DisableParent is set to false explicitly, but the other flags already default to
            // false, so every bool starts false.
            DisableParent = false;
        }

        public int i { get; set; }
        public int v { get; set; }
        public long Part { get; set; }


        public bool indee_5 { get; set; }

        public bool indee_3 { get; set; }

        public bool indee_2 { get; set; }
        public string sTerm { get; set; }
        public bool DisableParent { get; set; }
        /// <summary>
        /// Nested General record, null until a caller assigns it.
        /// </summary>
        public General si { get; set; }


    }

    public class General : XListResultBase
    {
        public string Text { get; set; }
        public string mp { get; set; }
        public string subject { get; set; }
        public string Publisher { get; set; }
    }


    public class Detail : XListResultBase
    {
        public string Text { get; set; }
        public string mbp { get; set; }
        public string ImgSubject { get; set; }
        public string mv { get; set; }
        public string VidSubject { get; set; }
        public string Subject { get; set; }
        public string Publisher { get; set; }

    }

    public class Comment : XListResultBase
    {
        public string Text { get; set; }
        public string Subject { get; set; }

    }





}
