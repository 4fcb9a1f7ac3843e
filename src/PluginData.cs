/*
 * Holds the input values of a Tekla Structures plugin as public fields. Each field carries a
 * StructuresField attribute naming the key the plugin framework uses to fill it. The class has no
 * behaviour of its own; the key strings are the contract. Changing an attribute string detaches
 * the field from values entered or stored under the old key, while renaming only the C# field
 * keeps the binding. Each field's type, double, int or string, must suit the values kept under its
 * key.
 */
using System.Windows.Forms;
using Tekla.Structures.Plugins;
using Tekla.Structures.Datatype;

namespace OBRORO
{
    /// <summary>
    /// Every key shown equals its field's name exactly, including case. Keeping that match and a
    /// unique key for any new field keeps code and stored keys easy to pair.
    /// </summary>
    public class PluginData
    {
        #region Fields
        
        
        [StructuresField("height")]
        public double height;
        
        [StructuresField("jiami1")]
        public double jiami1;
        
        [StructuresField("jiami2")]
        public double jiami2;
        
		[StructuresField("jmdist")]
		public double jmdist;
		
		[StructuresField("jmfdist")]
		public double jmfdist;
		
		
        /// <summary>
        /// The P1 fields share one stem: P1StartNo is an int, P1T is a double, and the prefix,
        /// material and name are strings.
        /// </summary>
        [StructuresField("P1T")]
        public double P1T;
		
		[StructuresField("P1Prefix")]
        public string P1Prefix;
		
		[StructuresField("P1StartNo")]
        public int P1StartNo;

        [StructuresField("P1Material")]
        public string P1Material;
		
        [StructuresField("P1Name")]
        public string P1Name;
		
		
        /// <summary>
        /// gjName1 through gjRadius5 form five groups with the same six keys (name, prefix, start
        /// number, size, grade, radius) that differ only by the trailing digit, so a layout change
        /// to one group has to be repeated in the other four to keep them parallel.
        /// </summary>
        [StructuresField("gjName1")]
        public string gjName1;
		
		[StructuresField("gjPrefix1")]
		public string gjPrefix1;
		
		[StructuresField("gjStartNo1")]
		public int gjStartNo1;
		
		[StructuresField("gjSize1")]
		public string	gjSize1;
		
		[StructuresField("gjGrade1")]
		public string gjGrade1;
		
		[StructuresField("gjRadius1")]
		public double gjRadius1;
		
		
        [StructuresField("gjName2")]
        public string gjName2;
		
		[StructuresField("gjPrefix2")]
		public string gjPrefix2;
		
		[StructuresField("gjStartNo2")]
		public int gjStartNo2;
		
		[StructuresField("gjSize2")]
		public string	gjSize2;
		
		[StructuresField("gjGrade2")]
		public string gjGrade2;
		
		[StructuresField("gjRadius2")]
		public double gjRadius2;

        [StructuresField("gjName3")]
        public string gjName3;

		[StructuresField("gjPrefix3")]
		public string gjPrefix3;
		
		[StructuresField("gjStartNo3")]
		public int gjStartNo3;
		
		[StructuresField("gjSize3")]
		public string	gjSize3;
		
		[StructuresField("gjGrade3")]
		public string gjGrade3;
		
		[StructuresField("gjRadius3")]
		public double gjRadius3;
		
		
        [StructuresField("gjName4")]
        public string gjName4;
		
		[StructuresField("gjPrefix4")]
		public string gjPrefix4;
		
		[StructuresField("gjStartNo4")]
		public int gjStartNo4;
		
		[StructuresField("gjSize4")]
		public string	gjSize4;
		
		[StructuresField("gjGrade4")]
		public string gjGrade4;
		
		[StructuresField("gjRadius4")]
		public double gjRadius4;
		
		
        [StructuresField("gjName5")]
        public string gjName5;
		
		[StructuresField("gjPrefix5")]
		public string gjPrefix5;
		
		[StructuresField("gjStartNo5")]
		public int gjStartNo5;
		
		[StructuresField("gjSize5")]
		public string	gjSize5;
		
		[StructuresField("gjGrade5")]
		public string gjGrade5;
		
		[StructuresField("gjRadius5")]
		public double gjRadius5;

        /// <summary>
        /// Seismic, sizhig, mainBeam, mgtype1, mgtype2 and jiamigjClosed are ints, so their keys
        /// hold whole numbers, not text or fractions.
        /// </summary>
        [StructuresField("Seismic")]
        public int Seismic;

        [StructuresField("bhcTop")]
        public double bhcTop;
		
		[StructuresField("bhcBottom")]
        public double bhcBottom;

        [StructuresField("bhcLeft")]
        public double bhcLeft;
		
		[StructuresField("bhcRight")]
        public double bhcRight;

        /// <summary>
        /// yylDist, gzDist and hjDist each pair a double with a string field under the same stem
        /// plus Lst, so both forms are stored side by side.
        /// </summary>
        [StructuresField("yylDist")]
        public double yylDist;
		
		[StructuresField("yylDistLst")]
        public string yylDistLst;
		
		[StructuresField("gzDist")]
        public double gzDist;
		
		[StructuresField("gzDistLst")]
        public string gzDistLst;
		
		[StructuresField("hjDist")]
        public double hjDist;
		
		[StructuresField("hjDistLst")]
        public string hjDistLst;

        [StructuresField("sizhig")]
        public int sizhig;
		
		[StructuresField("attrName")]
        public string attrName;
		
		[StructuresField("mainBeam")]
        public int mainBeam;
		
		/// <summary>
		/// mgDist, mgtype and mgmat come in two numbered sets, 1 and 2, each made of a double, an
		/// int and a string.
		/// </summary>
		[StructuresField("mgDist1")]
		public double mgDist1;
		
		[StructuresField("mgtype1")]
		public int mgtype1;
		
		[StructuresField("mgmat1")]
		public string mgmat1;
		
		[StructuresField("mgDist2")]
        public double mgDist2;
		
		[StructuresField("mgtype2")]
		public int mgtype2;
		
		[StructuresField("mgmat2")]
		public string mgmat2;
		
		[StructuresField("ddDist1")]
		public double ddDist1;
		
		[StructuresField("ddDist2")]
		public double ddDist2;
		
		[StructuresField("fgjStart")]
		public double fgjStart;
		
		[StructuresField("fgjDist")]
		public double fgjDist;
		
		[StructuresField("width")]
		public double width;

        [StructuresField("jiamigjClosed")]
        public int jiamigjClosed;

		#endregion

    }
}
