/*
 * Builds a cast-in-place concrete plate and its reinforcement from two or four picked points. Run
 * first fills every unset dialog field with a default. It then turns the picked points into four
 * corners in a local frame whose X runs along the member and whose Y runs across it, and lowers
 * them by the height. CreaterPKL inserts the plate and then, in order, stirrups with dense end
 * zones and a sparse middle zone, bottom longitudinal bars with anchorage extensions, cross bars,
 * bars along slanted ends, lifting components, and marks. CreaterPKL stores the width and the
 * usable X range in fields, which CreaterDD and CreaterDGJ read afterwards. The work plane set in
 * Run stays active, so every insert uses local coordinates.
 */
using Tekla.Structures.Datatype;
using Tekla.Structures.Model;
using Tekla.Structures.Model.Operations;
using Tekla.Structures.Geometry3d;
using System.Collections;
using System.Collections.Generic;
using Tekla.Structures.Model.UI;
using System.Windows.Forms;
using System;
using System.Linq;
using Tekla.Structures.Plugins;

namespace OBRORO
{
    /// <summary>
    /// The plugin and its dialog are registered under the same name. The framework calls
    /// DefineInput to pick points, then builds the class with the dialog data and calls Run with
    /// the picked input.
    /// </summary>
    [Plugin("WX_PKL")]
    [PluginUserInterface("WX_PKL")]
    public class OBRORO : PluginBase
    {
        /// <summary>
        /// Model connection; Run uses it to switch the current work plane before any object is
        /// inserted.
        /// </summary>
        private Model _Model;
        /// <summary>
        /// Dialog values. GetValuesFromDialog and CreaterPKL overwrite unset fields with defaults
        /// or computed values, so later steps read the filled-in data.
        /// </summary>
        private PluginData _Data;
        /// <summary>
        /// Width across the member: the local Y of pt4, rounded. CreaterPKL sets it and all rebar
        /// placement uses it, including CreaterDGJ.
        /// </summary>
        private double kd;
        /// <summary>
        /// Largest local X reached by both start-side corners. Set in CreaterPKL before CreaterDD
        /// and CreaterDGJ read it, so the stirrup and lifting ranges stay inside both long edges.
        /// </summary>
        private double cdStart;
        /// <summary>
        /// Smallest local X reached by both end-side corners; together with cdStart it bounds the
        /// span that every rebar distribution uses.
        /// </summary>
        private double cdEnd;

        private Model Model
        {
            get { return _Model; }
            set { _Model = value; }
        }
        private PluginData Data
        {
            get { return _Data; }
            set { _Data = value; }
        }
        /// <summary>
        /// Only stores the dialog data and opens the model. Defaults are filled in later, inside
        /// Run.
        /// </summary>
        public OBRORO(PluginData data)
        {
            Model = new Model();

            Data = data;
        }

        /// <summary>
        /// Merges defaults into the dialog data. A local PluginData holds the defaults, and each
        /// Int32, Double or String public field that is still unset in Data (per IsDefaultValue)
        /// takes the matching default. Fields set by the user keep their value; fields of other
        /// types are not touched.
        /// </summary>
        private void GetValuesFromDialog()
        {
            // These defaults apply only to fields the dialog left unset. A default that is itself
            // Int32.MinValue, such as jiami1 or yylDist, leaves the field unset, and CreaterPKL
            // then derives it from the geometry.
            PluginData data = new PluginData();

            data.height = 700;
            data.jmdist = 100;
            data.jmfdist = 200;
            data.jiami1 = Int32.MinValue;
            data.jiami2 = Int32.MinValue;
            data.P1T = 70;
            data.P1Prefix = "YKCL";
            data.P1StartNo = 1;
            data.P1Material = "C30";
            data.P1Name = "";
            data.gjName1 = "REBAR"; data.gjPrefix1 = "YYLJ"; data.gjStartNo1 = 1;data.gjSize1 = "16"; data.gjGrade1 = "HRB400"; data.gjRadius1 = 30;
            data.gjName2 = "REBAR"; data.gjPrefix2 = "YYLJ"; data.gjStartNo2 = 2;data.gjSize2 = "16"; data.gjGrade2 = "HRB400"; data.gjRadius2 = 30;
            data.gjName3 = "REBAR"; data.gjPrefix3 = "YYLJ"; data.gjStartNo3 = 3; data.gjSize3 = "8"; data.gjGrade3 = "HRB400"; data.gjRadius3 = 30;
            data.gjName4 = "REBAR"; data.gjPrefix4 = "YYLJ"; data.gjStartNo4 = 4;data.gjSize4 = "12"; data.gjGrade4 = "HRB400"; data.gjRadius4 = 40;
            data.gjName5 = "REBAR"; data.gjPrefix5 = "YYLJ"; data.gjStartNo5 = 5;data.gjSize5 = ""; data.gjGrade5 = "HRB400"; data.gjRadius5 = 50;

            data.Seismic = 0;
            data.bhcTop = 20;
            data.bhcBottom = 25;
            data.bhcLeft = 20;
            data.bhcRight = 20;
            data.yylDist = Int32.MinValue;
            data.yylDistLst = "";
            data.gzDist = Int32.MinValue;
            data.gzDistLst = "";
            data.hjDist = Int32.MinValue;
            data.hjDistLst = "";
            data.sizhig = int.MinValue;
            data.mainBeam = 0;
            data.attrName = "standard";
            data.mgDist1 = Int32.MinValue;
            data.mgDist2 = Int32.MinValue;
            data.mgmat1 = "";
            data.mgmat2 = "";
            data.mgtype1 = 0;
            data.mgtype2 = 0;
            data.ddDist1 = 600;
            data.ddDist2 = 2200;
            data.fgjStart = Int32.MinValue;
            data.fgjDist = Int32.MinValue;
            data.width = 300;
            data.jiamigjClosed = 0;

            // Reflection is run over the actual field type of Data. The switch compares type names
            // as strings, so only exact Int32, Double and String fields take part.
            Type type = Data.GetType();
            var fieldInfos = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            foreach (var p in fieldInfos)
            {
                switch (p.FieldType.ToString())
                {
                    case "System.Int32":
                        int value1 = (int)p.GetValue(Data);
                        if (IsDefaultValue(value1))
                            p.SetValue(_Data, p.GetValue(data));
                        break;
                    case "System.Double":
                        double value2 = (double)p.GetValue(Data);
                        if (IsDefaultValue(value2))
                            p.SetValue(_Data, p.GetValue(data));
                        break;
                    case "System.String":
                        string value3 = (string)p.GetValue(Data);
                        if (IsDefaultValue(value3))
                            p.SetValue(_Data, p.GetValue(data));
                        break;
                }
            }

            // When an anchorage concrete material is empty or the shown marker text, it falls back
            // to the plate material; GetSLMGCD then looks up that grade.
            if (Data.mgmat1 == "" || Data.mgmat1 == "默认")
                Data.mgmat1 = Data.P1Material;
            if (Data.mgmat2 == "" || Data.mgmat2 == "默认")
                Data.mgmat2 = Data.P1Material;
        }

        /// <summary>
        /// Walks every field of the data type, including static and non-public ones. Wherever _Data
        /// holds a value that IsDefaultValue does not flag, it copies in the value from userData.
        /// The casts assume userData has the same field types, so a null userData or a mismatched
        /// type throws.
        /// </summary>
        private void SetDValues(PluginData userData)
        {
            Type type = Data.GetType();
            var fieldInfos = type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
            foreach (var fieldInfo in fieldInfos)
            {
                object dvalue = fieldInfo.GetValue(_Data);
                object uvalue = fieldInfo.GetValue(userData);
                // Type dispatch follows the value in _Data; a null string field in _Data matches
                // none of the three checks and is left as is.
                if (dvalue is double)
                {
                    double d = (double)dvalue;
                    double u = (double)uvalue;
                    if (!IsDefaultValue(d))
                        fieldInfo.SetValue(_Data, u);
                }
                if (dvalue is int)
                {
                    int d = (int)dvalue;
                    int u = (int)uvalue;
                    if (!IsDefaultValue(d))
                        fieldInfo.SetValue(_Data, u);
                }
                if (dvalue is string)
                {
                    string d = (string)dvalue;
                    string u = (string)uvalue;
                    if (!IsDefaultValue(d))
                        fieldInfo.SetValue(_Data, u);
                }
            }
        }


        //具体的选择取件操作
        public override List<InputDefinition> DefineInput()
        {
            // Returns one InputDefinition that wraps the whole picked point list; Run reads it
            // back as Input[0].
            List<InputDefinition> pickedpoints = new List<InputDefinition>();
            Picker pick = new Picker();
            // Polygon picking lets the user pick any number of points. Run accepts only 2 or 4 and
            // shows a message for other counts.
            ArrayList A = pick.PickPoints(Picker.PickPointEnum.PICK_POLYGON);

            pickedpoints.Add(new InputDefinition(A));

            return pickedpoints;

        }

        public override bool Run(List<InputDefinition> Input)
        {
            try
            {
                // Must come before any geometry work, because width, height and the cover values
                // used below come from the merged defaults.
                GetValuesFromDialog();

                ArrayList A = Input[0].GetInput() as ArrayList;

                // The picked ArrayList is cast point by point; a non-Point entry throws and ends
                // in the catch below.
                List<Point> pkpts = A.Cast<Point>().ToList();



                // Two points give a centre line. They are widened into a rectangle of Data.width
                // centred on that line, offset at right angles in the XY plane. Example: (0,0,0)
                // to (1000,0,0) with width 300 gives corners (0,150), (0,-150), (1000,-150),
                // (1000,150).
                if (pkpts.Count == 2)
                {
                    Point pt1 = pkpts[0];
                    Point pt2 = pkpts[1];
                    Vector vc = new Vector(pt2 - pt1).GetNormal();
                    // The perpendicular is (-Y, X, 0) of the unit direction, so the offset is
                    // always horizontal, whatever the slope of the picked line.
                    Vector vcofs = new Vector(-1 * vc.Y, vc.X, 0).GetNormal() * Data.width * 0.5;

                    pkpts.Clear();
                    pkpts.Add(pt1 + vcofs);
                    pkpts.Add(pt1 - vcofs);
                    pkpts.Add(pt2 - vcofs);
                    pkpts.Add(pt2 + vcofs);
                }

                if (pkpts.Count == 4)
                {
                    // Picked points p0..p3 are labelled so that pt1→pt2 is the edge p0→p3 (local
                    // X) and pt4 (p1) lies across from pt1. The across direction vy is the part of
                    // pt1→pt4 at right angles to that edge.
                    Point pt1 = pkpts[0];
                    Point pt2 = pkpts[3];

                    Point pt3 = pkpts[2];
                    Point pt4 = pkpts[1];

                    Vector vx = new Vector(pt2 - pt1).GetNormal();

                    Vector vy = new Vector(pt4 - Projection.PointToLine(pt4, new Line(pt1, pt2))).GetNormal();
                    Vector vz = vx.Cross(vy);
                    // If vx × vy points downwards, the corners are relabelled to pt1=p1, pt2=p2,
                    // pt3=p3, pt4=p0. Example: the rectangle from the two-point case first gives
                    // vz=(0,0,-1), and after relabelling vx=(1,0,0), vy=(0,1,0), so pt4 sits at
                    // positive local Y.
                    if (vz.Z < 0)
                    {
                        pt1 = pkpts[1];
                        pt2 = pkpts[2];
                        pt3 = pkpts[3];
                        pt4 = pkpts[0];

                        vx = new Vector(pt2 - pt1).GetNormal();
                        vy = new Vector(pt4 - Projection.PointToLine(pt4, new Line(pt1, pt2))).GetNormal();
                    }

                    // The work plane is reset to global before the local one is set. The points
                    // are still global, and the new frame must not be built on top of an earlier
                    // one.
                    Model.GetWorkPlaneHandler().SetCurrentTransformationPlane(new TransformationPlane());

                    CoordinateSystem cs = new CoordinateSystem(pt1, vx, vy);
                    Model.GetWorkPlaneHandler().SetCurrentTransformationPlane(new TransformationPlane(cs));
                    // This matrix maps global points into the new frame: pt1 becomes the origin,
                    // pt2 lies on +X, and pt4 has positive Y equal to the width.
                    Matrix locMatrix = MatrixFactory.ToCoordinateSystem(cs);

                    pt1 = locMatrix.Transform(pt1);
                    pt2 = locMatrix.Transform(pt2);
                    pt3 = locMatrix.Transform(pt3);
                    pt4 = locMatrix.Transform(pt4);

                    // All four corners drop by Data.height, so the contour sits at Z = -height.
                    // The stirrups and hooks below span from Z=0 down to that level.
                    pt1.Z = pt1.Z - Data.height;
                    pt2.Z = pt2.Z - Data.height;
                    pt3.Z = pt3.Z - Data.height;
                    pt4.Z = pt4.Z - Data.height;

                    // The result of CreaterPKL becomes Run's result; in practice it returns true
                    // once it completes.
                    return CreaterPKL(pt1, pt2, pt3, pt4);

                }
                else
                {
                    // The message reports a wrong point count, and Run still returns true below,
                    // so nothing is created and no error is raised.
                    MessageBox.Show("选择的点数量不正确");
                }

            }
            catch (System.Exception Exc)
            {
                // Any exception, including one from a failed number parse of a bar size, is shown
                // in full and makes Run return false.
                MessageBox.Show(Exc.ToString());
                return false;
            }

            return true;
        }


        /// <summary>
        /// Returns an anchorage length: a table factor times the bar diameter d. Rows are chosen by
        /// concrete grade and by whether d exceeds 25; columns by steel grade and by whether kzdj
        /// exceeds 2. Example: C30, HRB400, d=16, kzdj=1 gives row 3, column 4, factor 40, result
        /// 640.
        /// </summary>
        private double GetSLMGCD(int kzdj, string hntMat, string gjmat, double d)
        {
            double xs = 0;

            // Rows come in pairs per concrete grade: the plain row for d ≤ 25 and the following
            // row for d > 25. C20 has one row only, and zeros in a column give a zero length.
            List<List<double>> clst = new List<List<double>>();
            //C20
            clst.Add(new List<double>() { 45, 41, 44, 40, 0, 0, 0, 0 });
            //C25
            clst.Add(new List<double>() { 39, 36, 38, 35, 46, 42, 55, 50 });
            //C25G
            clst.Add(new List<double>() { 0, 0, 0, 0, 51, 46, 61, 56 });
            //C30
            clst.Add(new List<double>() { 35, 32, 33, 30, 40, 37, 49, 45 });
            //C30G
            clst.Add(new List<double>() { 0, 0, 0, 0, 45, 41, 54, 49 });

            // These rows are reached by C35 (5, 6) through C60 (15, 16), two per grade, by the
            // switch below.
            clst.Add(new List<double>() { 32, 29, 31, 28, 37, 34, 45, 41 });
            clst.Add(new List<double>() { 0, 0, 0, 0, 40, 37, 49, 45 });
            clst.Add(new List<double>() { 29, 26, 29, 26, 33, 30, 41, 38 });
            clst.Add(new List<double>() { 0, 0, 0, 0, 37, 34, 46, 42 });
            clst.Add(new List<double>() { 28, 25, 26, 24, 32, 29, 39, 36 });
            clst.Add(new List<double>() { 0, 0, 0, 0, 36, 33, 43, 39 });
            clst.Add(new List<double>() { 26, 24, 25, 23, 31, 28, 37, 34 });
            clst.Add(new List<double>() { 0, 0, 0, 0, 35, 32, 40, 37 });
            clst.Add(new List<double>() { 25, 23, 24, 22, 30, 27, 36, 33 });
            clst.Add(new List<double>() { 0, 0, 0, 0, 33, 30, 39, 36 });
            clst.Add(new List<double>() { 24, 22, 24, 22, 29, 26, 35, 32 });
            clst.Add(new List<double>() { 0, 0, 0, 0, 32, 29, 38, 35 });



            int p = 0;

            // Selects the second row of a grade pair for diameters over 25; for example, d=28 with
            // C40 selects row 8.
            int p1 = d > 25 ? 1 : 0;
            switch (hntMat)
            {
                case "C20":
                    p = 0;
                    break;
                case "C25":
                    p = 1 + p1;
                    break;
                case "C30":
                    p = 3 + p1;
                    break;
                case "C35":
                    p = 5 + p1;
                    break;
                case "C40":
                    p = 7 + p1;
                    break;
                case "C45":
                    p = 9 + p1;
                    break;
                case "C50":
                    p = 11 + p1;
                    break;
                case "C55":
                    p = 13 + p1;
                    break;
                case "C60":
                    p = 15 + p1;
                    break;
                // Any grade not listed, including C65 and higher, uses the C60 rows.
                default:
                    p = 15 + p1;
                    break;
            }


            int q = 0;
            // Column pairs per steel grade. kzdj above 2 moves to the second column of the pair;
            // for example, HRB335 with kzdj 3 gives column 3.
            int q1 = kzdj > 2 ? 1 : 0;
            // An unlisted steel grade leaves q at 0, the first HPB300 column, whatever kzdj is.
            switch (gjmat)
            {
                case "HPB300":
                    q = q1;
                    break;
                case "HRBF335":
                case "HRB335":
                    q = 2 + q1;
                    break;
                case "HRBF400":
                case "HRB400":
                    q = 4 + q1;
                    break;
                case "HRBF500":
                case "HRB500":
                    q = 6 + q1;
                    break;
            }


            // Also shown on the prompt line, so the chosen factor can be checked against the
            // table.
            xs = clst[p][q];
            Operation.DisplayPrompt("锚固长度:" + xs.ToString());
            return xs * d;

        }

        /// <summary>
        /// Creates the plate and all its reinforcement in the local frame. It sets kd, cdStart and
        /// cdEnd for later calls, and writes computed defaults back into Data. It returns true when
        /// it completes; a failed insert of an individual object does not change the result.
        /// </summary>
        private bool CreaterPKL(Point pt1, Point pt2, Point pt3, Point pt4)
        {

            // kd is taken from the start end only; when the far end differs by 1 or more, only a
            // prompt warns about it and kd is still used for both ends.
            kd = Math.Round(pt4.Y);
            if (Math.Abs(pt3.Y - pt4.Y) >= 1)
                Operation.DisplayPrompt("首尾宽度不一致!");

            double height = Data.height;


            // 创建底部钢筋
            double gzlg = double.Parse(Data.gjSize3);

            // Stirrup hook length is 10 bar diameters, or 5 when mainBeam is non-zero; for
            // example, size "8" gives 80 or 40.
            double gzmgCD = Data.mainBeam == 0 ? 10 * gzlg : 5 * gzlg;


            double mgCD1 = Data.mgDist1;
            double mgCD2 = Data.mgDist2;


            // An unset anchorage length is computed from the table. The seismic value is shifted
            // by 1, so Seismic 0 gives kzdj 1 and the first column of each steel pair. Both ends
            // use bar set 1's grade and size, with each end's own concrete material.
            if (IsDefaultValue(Data.mgDist1))
                mgCD1 = GetSLMGCD(Data.Seismic + 1, Data.mgmat1, Data.gjGrade1,double.Parse(Data.gjSize1));

            if (IsDefaultValue(Data.mgDist2))
                mgCD2 = GetSLMGCD(Data.Seismic + 1, Data.mgmat2, Data.gjGrade1,double.Parse(Data.gjSize1));


            DistanceListConverter converter = new DistanceListConverter();
            // The default bottom-bar spacing list depends on width: one gap of 120 below 399,
            // otherwise two gaps of 105 in distance-list syntax.
            if (IsDefaultValue(Data.yylDistLst))
                Data.yylDistLst = kd < 399 ? "120" : "2*105";

            // b is the total width spanned by the bottom bars; for example, "2*105" gives 210.
            DistanceList yyldl = (DistanceList)converter.ConvertFromString(Data.yylDistLst);

            double b = 0;
            for (int i = 0; i < yyldl.Count; i++)
                b += yyldl[i].Value;


            // Unless yylDist is set, the bar group is centred across the width; for example,
            // kd=300 with b=120 gives an edge offset of 90, so bars sit at Y=90 and Y=210.
            double yyofs = IsDefaultValue(Data.yylDist) ? (kd - b) * 0.5 : Data.yylDist;

            // 创建轮廓
            ContourPlate cp = new ContourPlate();
            cp.Contour.AddContourPoint(new ContourPoint(pt1, new Chamfer { }));
            cp.Contour.AddContourPoint(new ContourPoint(pt2, new Chamfer { }));
            cp.Contour.AddContourPoint(new ContourPoint(pt3, new Chamfer { }));
            cp.Contour.AddContourPoint(new ContourPoint(pt4, new Chamfer { }));

            // The profile string is the plate thickness P1T.
            cp.Profile.ProfileString = Data.P1T.ToString();
            cp.Material.MaterialString = Data.P1Material;
            cp.AssemblyNumber.Prefix = Data.P1Prefix;//构件号
            cp.AssemblyNumber.StartNumber = Data.P1StartNo;//构件号
            cp.Name = Data.P1Name;
            cp.Class = "11";
            cp.Position.Depth = Position.DepthEnum.FRONT;
            cp.CastUnitType = Part.CastUnitTypeEnum.CAST_IN_PLACE;

            // The plate must exist before the rebars, because every group below uses it as Father.
            cp.Insert();

            double jiamiLength = 2;//加密区长度
            if ((Data.Seismic) != 0)
                jiamiLength = 1.5;
            // The dense zone is 2 × height (1.5 × height when Seismic is non-zero), but never less
            // than 500. Example: height 700 gives 1400 without seismic, 1050 with it; height 300
            // with seismic gives 500.
            jiamiLength = Math.Max(500, jiamiLength * Data.height);

            // Taking the inner X at each end keeps every stirrup inside both long edges when the
            // ends are slanted.
            cdStart = Math.Max(pt1.X,pt4.X);
            cdEnd = Math.Min(pt2.X, pt3.X);

            double iLength = cdEnd - cdStart;

            // Dense-zone lengths given in the dialog override the computed ones; jiami1 belongs to
            // the start end and jiami2 to the end end.
            if (IsDefaultValue(Data.jiami1))
                Data.jiami1 = jiamiLength;

            if (IsDefaultValue(Data.jiami2))
                Data.jiami2 = jiamiLength;

            // Bars counted per dense zone: (length - 50) / jmdist, rounded up. Example: 1400 with
            // jmdist 100 gives 14.
            int nljiami1 = (int)Math.Ceiling((Data.jiami1 - 50) / Data.jmdist);
            int nljiami2 = (int)Math.Ceiling((Data.jiami2 - 50) / Data.jmdist);


            // Stirrups run from cdStart+50 to cdEnd-50, so the length to fill is iLength-100. What
            // the dense zones leave over is filled at jmfdist, with half the remainder as a
            // transition gap at each side.
            double dist_fengui = iLength - 100 - nljiami1 * Data.jmdist - nljiami2 * Data.jmdist;
            int n_fangui = (int)Math.Ceiling(dist_fengui / Data.jmfdist);
            double fenggui_start = (dist_fengui - n_fangui * Data.jmfdist) * 0.5;


            //全部非均布
            if (n_fangui > 0)
            {
                // Drops sparse bars until each transition gap is at least half a sparse spacing.
                // Example: iLength 6000, 14+14 dense bars at 100, jmfdist 200 gives 3100 left; 16
                // bars give -50, 15 give 50, 14 give 150, so the spacings sum to 5900.
                while (fenggui_start < Data.jmfdist * 0.5)
                {
                    n_fangui--;
                    fenggui_start = (dist_fengui - n_fangui * Data.jmfdist) * 0.5;
                }
            }
            else
            {
                // If the dense zones already fill the span, the whole span is spaced at jmdist
                // instead: the largest count that fits, with the remainder split at both ends.
                // nljiami2 and n_fangui are set to 0, and later steps take this as the signal for
                // this case.
                nljiami1 = (int)Math.Ceiling((iLength - 100) / Data.jmdist);

                while (nljiami1 * Data.jmdist > iLength - 100)
                {
                    nljiami1--;
                }
                fenggui_start = (iLength - 100 - nljiami1 * Data.jmdist) * 0.5;

                nljiami2 = 0;
                n_fangui = 0;
            }

            // jiamigjClosed 0 makes one open stirrup group covering the whole span. Otherwise the
            // stirrup polygon is closed and the dense and sparse zones are split into separate
            // groups.
            if (Data.jiamigjClosed == 0)
            {


                //纵向钢筋3
                RebarGroup rg3 = new RebarGroup();
                rg3.Father = cp;
                rg3.Name = Data.gjName3;
                rg3.NumberingSeries.Prefix = Data.gjPrefix3;
                rg3.NumberingSeries.StartNumber = Data.gjStartNo3;
                rg3.Grade = Data.gjGrade3;
                rg3.Size = Data.gjSize3;
                rg3.RadiusValues.Add(Data.gjRadius3);
                rg3.Class = (int)Math.Round(double.Parse(Data.gjSize3), 0);

                Polygon ply = new Polygon();

                // Polygon in the plane X=cdStart: from the top at Y=0 down, across the width at
                // the bottom, and back up to the top at Y=kd.
                ply.Points.Add(new Point(cdStart, 0, 0));
                ply.Points.Add(new Point(cdStart, 0, -1 * height));
                ply.Points.Add(new Point(cdStart, kd, -1 * height));
                ply.Points.Add(new Point(cdStart, kd, 0));

                rg3.Polygons.Add(ply);



                // 135° hooks at both open ends, with length gzmgCD.
                rg3.StartHook.Shape = RebarHookData.RebarHookShapeEnum.CUSTOM_HOOK;
                rg3.StartHook.Angle = 135;
                rg3.StartHook.Radius = Data.gjRadius3;
                rg3.StartHook.Length = gzmgCD;
                rg3.EndHook.Shape = RebarHookData.RebarHookShapeEnum.CUSTOM_HOOK;
                rg3.EndHook.Angle = 135;
                rg3.EndHook.Radius = Data.gjRadius3;
                rg3.EndHook.Length = gzmgCD;

                rg3.FromPlaneOffset = 0;
                rg3.StartFromPlaneOffset = 0;
                rg3.EndFromPlaneOffset = 0;

                rg3.ExcludeType = BaseRebarGroup.ExcludeTypeEnum.EXCLUDE_TYPE_NONE;

                rg3.SpacingType = BaseRebarGroup.RebarGroupSpacingTypeEnum.SPACING_TYPE_EXACT_SPACINGS;

                // Distribution runs along X at the bottom edge, from 50 past cdStart to 50 before
                // cdEnd; the spacings below must add up to that length, iLength-100.
                rg3.StartPoint = new Point(cdStart + 50, kd, -1 * height);

                rg3.EndPoint = new Point(cdEnd - 50, kd, -1 * height);

                // The three on-plane offsets give cover to the left side, bottom and right side
                // legs; the start and end offsets give top cover to the hooked ends.
                rg3.OnPlaneOffsets.Add(Data.bhcLeft);
                rg3.OnPlaneOffsets.Add(Data.bhcBottom);
                rg3.OnPlaneOffsets.Add(Data.bhcRight);

                rg3.StartPointOffsetValue = Data.bhcTop;
                rg3.EndPointOffsetValue = Data.bhcTop;

                // Uniform case. A gap under 50 is merged with half a dense spacing by dropping one
                // bar. Example: iLength 2050 leaves 19 bars and 25-mm gaps, which become 18 bars
                // and two 75-mm gaps, still totalling 1950. nljiami1 and fenggui_start are changed
                // in place, so later groups use the adjusted values.
                if (nljiami2 == 0)
                {
                    if (fenggui_start < 50)
                    {
                        nljiami1--;
                        fenggui_start += Data.jmdist * 0.5;
                        rg3.Spacings.Add(fenggui_start);
                        for (int i = 0; i < nljiami1; i++)
                            rg3.Spacings.Add(Data.jmdist);
                        rg3.Spacings.Add(fenggui_start);
                    }
                    else
                    {

                        rg3.Spacings.Add(fenggui_start);
                        for (int i = 0; i < nljiami1; i++)
                            rg3.Spacings.Add(Data.jmdist);
                        rg3.Spacings.Add(fenggui_start);
                    }

                }
                else
                {
                    // Zoned case: dense, transition gap, sparse, transition gap, dense, in that
                    // order from cdStart.
                    for (int i = 0; i < nljiami1; i++)
                        rg3.Spacings.Add(Data.jmdist);

                    rg3.Spacings.Add(fenggui_start);
                    for (int i = 0; i < n_fangui; i++)
                        rg3.Spacings.Add(Data.jmfdist);

                    rg3.Spacings.Add(fenggui_start);

                    for (int i = 0; i < nljiami2; i++)
                        rg3.Spacings.Add(Data.jmdist);
                }

                // A bar size of "0" turns this stirrup group off.
                if (rg3.Size != "0")
                    rg3.Insert();

            }
            else
            {
                //纵向钢筋3
                RebarGroup rg3 = new RebarGroup();
                rg3.Father = cp;
                rg3.Name = Data.gjName3;
                rg3.NumberingSeries.Prefix = Data.gjPrefix3;
                rg3.NumberingSeries.StartNumber = Data.gjStartNo3;
                rg3.Grade = Data.gjGrade3;
                rg3.Size = Data.gjSize3;
                rg3.RadiusValues.Add(Data.gjRadius3);
                rg3.Class = (int)Math.Round(double.Parse(Data.gjSize3), 0);

                Polygon ply = new Polygon();

                // Ends where it started, so this stirrup shape is a closed loop.
                ply.Points.Add(new Point(cdStart, 0, 0));
                ply.Points.Add(new Point(cdStart, 0, -1 * height));
                ply.Points.Add(new Point(cdStart, kd, -1 * height));
                ply.Points.Add(new Point(cdStart, kd, 0));
                ply.Points.Add(new Point(cdStart, 0, 0));

                rg3.Polygons.Add(ply);

                rg3.StartHook.Shape = RebarHookData.RebarHookShapeEnum.CUSTOM_HOOK;
                rg3.StartHook.Angle = 135;
                rg3.StartHook.Radius = Data.gjRadius3;
                rg3.StartHook.Length = gzmgCD;
                rg3.EndHook.Shape = RebarHookData.RebarHookShapeEnum.CUSTOM_HOOK;
                rg3.EndHook.Angle = 135;
                rg3.EndHook.Radius = Data.gjRadius3;
                rg3.EndHook.Length = gzmgCD;

                rg3.FromPlaneOffset = 0;
                rg3.StartFromPlaneOffset = 0;
                rg3.EndFromPlaneOffset = 0;

                rg3.ExcludeType = BaseRebarGroup.ExcludeTypeEnum.EXCLUDE_TYPE_NONE;

                rg3.SpacingType = BaseRebarGroup.RebarGroupSpacingTypeEnum.SPACING_TYPE_EXACT_SPACINGS;

                rg3.StartPoint = new Point(cdStart + 50, kd, -1 * height);

                rg3.EndPoint = new Point(cdEnd - 50, kd, -1 * height);

                rg3.OnPlaneOffsets.Add(Data.bhcLeft);
                rg3.OnPlaneOffsets.Add(Data.bhcBottom);
                rg3.OnPlaneOffsets.Add(Data.bhcRight);

                rg3.StartPointOffsetValue = Data.bhcTop;
                rg3.EndPointOffsetValue = Data.bhcTop;

                if (nljiami2 == 0)
                {
                    if (fenggui_start < 50)
                    {
                        nljiami1--;
                        fenggui_start += Data.jmdist * 0.5;
                        rg3.Spacings.Add(fenggui_start);
                        for (int i = 0; i < nljiami1; i++)
                            rg3.Spacings.Add(Data.jmdist);
                        rg3.Spacings.Add(fenggui_start);
                    }
                    else
                    {

                        rg3.Spacings.Add(fenggui_start);
                        for (int i = 0; i < nljiami1; i++)
                            rg3.Spacings.Add(Data.jmdist);
                        rg3.Spacings.Add(fenggui_start);
                    }

                }
                else
                {
                    // In the closed case this group keeps only the start dense zone; the sparse
                    // zone and the end dense zone go to the two groups below.
                    for (int i = 0; i < nljiami1; i++)
                        rg3.Spacings.Add(Data.jmdist);



                    RebarGroup rggfh1 = new RebarGroup();
                    rggfh1.Father = cp;
                    rggfh1.Name = Data.gjName3;
                    rggfh1.NumberingSeries.Prefix = Data.gjPrefix3;
                    rggfh1.NumberingSeries.StartNumber = Data.gjStartNo3;
                    rggfh1.Grade = Data.gjGrade3;
                    rggfh1.Size = Data.gjSize3;
                    rggfh1.RadiusValues.Add(Data.gjRadius3);
                    rggfh1.Class = (int)Math.Round(double.Parse(Data.gjSize3), 0);

                    Polygon plyfh1 = new Polygon();
                    plyfh1.Points.Add(new Point(cdStart, 0, 0));
                    plyfh1.Points.Add(new Point(cdStart, 0, -1 * height));
                    plyfh1.Points.Add(new Point(cdStart, kd, -1 * height));
                    plyfh1.Points.Add(new Point(cdStart, kd, 0));

                    rggfh1.Polygons.Add(plyfh1);

                    rggfh1.StartHook.Shape = RebarHookData.RebarHookShapeEnum.CUSTOM_HOOK;
                    rggfh1.StartHook.Angle = 135;
                    rggfh1.StartHook.Radius = Data.gjRadius3;
                    rggfh1.StartHook.Length = gzmgCD;
                    rggfh1.EndHook.Shape = RebarHookData.RebarHookShapeEnum.CUSTOM_HOOK;
                    rggfh1.EndHook.Angle = 135;
                    rggfh1.EndHook.Radius = Data.gjRadius3;
                    rggfh1.EndHook.Length = gzmgCD;

                    rggfh1.FromPlaneOffset = 0;
                    rggfh1.StartFromPlaneOffset = 0;
                    rggfh1.EndFromPlaneOffset = 0;

                    rggfh1.ExcludeType = BaseRebarGroup.ExcludeTypeEnum.EXCLUDE_TYPE_NONE;

                    rggfh1.SpacingType = BaseRebarGroup.RebarGroupSpacingTypeEnum.SPACING_TYPE_EXACT_SPACINGS;

                    // Starts after the first dense zone and one transition gap. Example:
                    // cdStart+50+1400+150 = cdStart+1600, then 14 spacings of 200.
                    rggfh1.StartPoint = new Point(cdStart + 50 + nljiami1 * Data.jmdist + fenggui_start, kd, -1 * height);

                    rggfh1.EndPoint = new Point(cdEnd - 50, kd, -1 * height);

                    rggfh1.OnPlaneOffsets.Add(Data.bhcLeft);
                    rggfh1.OnPlaneOffsets.Add(Data.bhcBottom);
                    rggfh1.OnPlaneOffsets.Add(Data.bhcRight);

                    rggfh1.StartPointOffsetValue = Data.bhcTop;
                    rggfh1.EndPointOffsetValue = Data.bhcTop;


                    for (int i = 0; i < n_fangui; i++)
                        rggfh1.Spacings.Add(Data.jmfdist);
                    rggfh1.Insert();



                    RebarGroup rggfh2 = new RebarGroup();
                    rggfh2.Father = cp;
                    rggfh2.Name = Data.gjName3;
                    rggfh2.NumberingSeries.Prefix = Data.gjPrefix3;
                    rggfh2.NumberingSeries.StartNumber = Data.gjStartNo3;
                    rggfh2.Grade = Data.gjGrade3;
                    rggfh2.Size = Data.gjSize3;
                    rggfh2.RadiusValues.Add(Data.gjRadius3);
                    rggfh2.Class = (int)Math.Round(double.Parse(Data.gjSize3), 0);

                    // Reuses the closed polygon of the first group.
                    rggfh2.Polygons.Add(ply);

                    rggfh2.StartHook.Shape = RebarHookData.RebarHookShapeEnum.CUSTOM_HOOK;
                    rggfh2.StartHook.Angle = 135;
                    rggfh2.StartHook.Radius = Data.gjRadius3;
                    rggfh2.StartHook.Length = gzmgCD;
                    rggfh2.EndHook.Shape = RebarHookData.RebarHookShapeEnum.CUSTOM_HOOK;
                    rggfh2.EndHook.Angle = 135;
                    rggfh2.EndHook.Radius = Data.gjRadius3;
                    rggfh2.EndHook.Length = gzmgCD;

                    rggfh2.FromPlaneOffset = 0;
                    rggfh2.StartFromPlaneOffset = 0;
                    rggfh2.EndFromPlaneOffset = 0;

                    rggfh2.ExcludeType = BaseRebarGroup.ExcludeTypeEnum.EXCLUDE_TYPE_NONE;

                    rggfh2.SpacingType = BaseRebarGroup.RebarGroupSpacingTypeEnum.SPACING_TYPE_EXACT_SPACINGS;

                    // Starts after the sparse zone and the second transition gap. Example:
                    // cdStart+1600+2800+150 = cdStart+4550, and 14 spacings of 100 end at
                    // cdEnd-50.
                    rggfh2.StartPoint = new Point(rggfh1.StartPoint.X + n_fangui * Data.jmfdist + fenggui_start, kd, -1 * height);

                    rggfh2.EndPoint = new Point(cdEnd - 50, kd, -1 * height);

                    rggfh2.OnPlaneOffsets.Add(Data.bhcLeft);
                    rggfh2.OnPlaneOffsets.Add(Data.bhcBottom);
                    rggfh2.OnPlaneOffsets.Add(Data.bhcRight);

                    rggfh2.StartPointOffsetValue = Data.bhcTop;
                    rggfh2.EndPointOffsetValue = Data.bhcTop;


                    for (int i = 0; i < nljiami2; i++)
                        rggfh2.Spacings.Add(Data.jmdist);

                    rggfh2.Insert();
                }

                if (rg3.Size != "0")
                    rg3.Insert();

            }


            // The default inner stirrup width is the bottom-bar span plus one diameter each of bar
            // sets 1 and 3; for example, 210+16+8 = 234.
            if (IsDefaultValue(Data.fgjDist))
                Data.fgjDist = b + double.Parse(Data.gjSize1) + double.Parse(Data.gjSize3);

            // Only an explicit 0 switches the inner stirrup on for widths over 330; the unset
            // value and other values are left as they are.
            if (Data.sizhig == 0 && kd > 330)
                Data.sizhig = 2;

            if (Data.fgjDist > 0 && Data.sizhig == 2)
            {
                if (IsDefaultValue(Data.fgjDist))
                    Data.fgjDist = 230;

                // Unless fgjStart is set, the inner stirrup is centred across the width; for
                // example, kd 400 with width 234 starts at 83.
                if (IsDefaultValue(Data.fgjStart))
                    Data.fgjStart = (kd - Data.fgjDist) * 0.5;

                RebarGroup rggfg = new RebarGroup();
                rggfg.Father = cp;
                rggfg.Name = Data.gjName3;
                rggfg.NumberingSeries.Prefix = Data.gjPrefix3;
                rggfg.NumberingSeries.StartNumber = Data.gjStartNo3;
                rggfg.Grade = Data.gjGrade3;
                rggfg.Size = Data.gjSize3;
                rggfg.RadiusValues.Add(Data.gjRadius3);
                rggfg.Class = (int)Math.Round(double.Parse(Data.gjSize3), 0);

                Polygon plyfg = new Polygon();

                // Same open shape as the outer stirrup, but only between fgjStart and
                // fgjStart+fgjDist in Y.
                plyfg.Points.Add(new Point(cdStart, Data.fgjStart, 0));
                plyfg.Points.Add(new Point(cdStart, Data.fgjStart, -1 * height));
                plyfg.Points.Add(new Point(cdStart, Data.fgjStart + Data.fgjDist, -1 * height));
                plyfg.Points.Add(new Point(cdStart, Data.fgjStart + Data.fgjDist, 0));

                rggfg.Polygons.Add(plyfg);

                rggfg.StartHook.Shape = RebarHookData.RebarHookShapeEnum.CUSTOM_HOOK;
                rggfg.StartHook.Angle = 135;
                rggfg.StartHook.Radius = Data.gjRadius3;
                rggfg.StartHook.Length = gzmgCD;
                rggfg.EndHook.Shape = RebarHookData.RebarHookShapeEnum.CUSTOM_HOOK;
                rggfg.EndHook.Angle = 135;
                rggfg.EndHook.Radius = Data.gjRadius3;
                rggfg.EndHook.Length = gzmgCD;

                rggfg.FromPlaneOffset = 0;
                rggfg.StartFromPlaneOffset = 0;
                rggfg.EndFromPlaneOffset = 0;

                rggfg.ExcludeType = BaseRebarGroup.ExcludeTypeEnum.EXCLUDE_TYPE_NONE;

                rggfg.SpacingType = BaseRebarGroup.RebarGroupSpacingTypeEnum.SPACING_TYPE_EXACT_SPACINGS;

                rggfg.StartPoint = new Point(cdStart + 50, kd, -1 * height);

                rggfg.EndPoint = new Point(cdEnd - 50, kd, -1 * height);

                // Side offsets are 0 because the legs are already placed by explicit Y values;
                // only bottom cover applies.
                rggfg.OnPlaneOffsets.Add(0);
                rggfg.OnPlaneOffsets.Add(Data.bhcBottom);
                rggfg.OnPlaneOffsets.Add(0);

                rggfg.StartPointOffsetValue = Data.bhcTop;
                rggfg.EndPointOffsetValue = Data.bhcTop;

                // Uses the same spacing pattern as the outer stirrups. If the uniform case was
                // already adjusted above, fenggui_start is now at least half a dense spacing, so
                // with jmdist of 100 or more it is not adjusted again.
                if (nljiami2 == 0)
                {
                    if (fenggui_start < 50)
                    {
                        nljiami1--;
                        fenggui_start += Data.jmdist * 0.5;
                        rggfg.Spacings.Add(fenggui_start);
                        for (int i = 0; i < nljiami1; i++)
                            rggfg.Spacings.Add(Data.jmdist);
                        rggfg.Spacings.Add(fenggui_start);
                    }
                    else
                    {
                        rggfg.Spacings.Add(fenggui_start);
                        for (int i = 0; i < nljiami1; i++)
                            rggfg.Spacings.Add(Data.jmdist);
                        rggfg.Spacings.Add(fenggui_start);
                    }

                }
                else
                {
                    for (int i = 0; i < nljiami1; i++)
                        rggfg.Spacings.Add(Data.jmdist);

                    rggfg.Spacings.Add(fenggui_start);
                    for (int i = 0; i < n_fangui; i++)
                        rggfg.Spacings.Add(Data.jmfdist);

                    rggfg.Spacings.Add(fenggui_start);

                    for (int i = 0; i < nljiami2; i++)
                        rggfg.Spacings.Add(Data.jmdist);
                }

                rggfg.Insert();
            }


            // 底层钢筋
            RebarGroup rg1 = new RebarGroup();

            rg1.Name = Data.gjName1;
            rg1.NumberingSeries.Prefix = Data.gjPrefix1;
            rg1.NumberingSeries.StartNumber = Data.gjStartNo1;
            rg1.Grade = Data.gjGrade1;
            rg1.Size = Data.gjSize1;
            rg1.RadiusValues.Add(Data.gjRadius1);
            rg1.Class = (int)Math.Round(double.Parse(Data.gjSize1), 0);
            rg1.Father = cp;

            Polygon ply1 = new Polygon();

            // Two-point polygon along X at the bottom, from cdStart to cdEnd. The group is spread
            // across the width by the start and end points below.
            ply1.Points.Add(new Point(cdStart, kd, -1 * height));
            ply1.Points.Add(new Point(cdEnd, kd, -1 * height));

            rg1.Polygons.Add(ply1);



            // A non-zero mgtype gives a 90° hook of 15 bar diameters at that end; otherwise the
            // bar stays straight.
            if (Data.mgtype1 != 0)
            {
                rg1.StartHook.Shape = RebarHookData.RebarHookShapeEnum.CUSTOM_HOOK;
                rg1.StartHook.Angle = 90;
                rg1.StartHook.Radius = 30;
                rg1.StartHook.Length = 15 * double.Parse(Data.gjSize1);
            }
            else
            {
                rg1.StartHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;
            }

            if (Data.mgtype2 != 0)
            {
                rg1.EndHook.Shape = RebarHookData.RebarHookShapeEnum.CUSTOM_HOOK;
                rg1.EndHook.Angle = 90;
                rg1.EndHook.Radius = 30;
                rg1.EndHook.Length = 15 * double.Parse(Data.gjSize1);
            }
            else
            {
                rg1.EndHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;
            }


            rg1.ExcludeType = BaseRebarGroup.ExcludeTypeEnum.EXCLUDE_TYPE_NONE;


            rg1.SpacingType = BaseRebarGroup.RebarGroupSpacingTypeEnum.SPACING_TYPE_EXACT_SPACINGS;
            rg1.FromPlaneOffset = 0;
            // Bars are spread across Y, from the edge offset to its mirror; for example, 90 to 210
            // for kd 300.
            rg1.StartPoint = new Point(0, yyofs, 0);
            rg1.EndPoint = new Point(0, kd - yyofs, 0);
            // Raised by one stirrup diameter above bottom cover, so these bars sit on the
            // stirrups.
            rg1.OnPlaneOffsets.Add(Data.bhcBottom + double.Parse(Data.gjSize3));

            for (int i = 0; i < yyldl.Count; i++)
            {
                rg1.Spacings.Add(yyldl[i].Value);
            }

            // Negative end offsets extend each bar beyond cdStart and cdEnd by the anchorage
            // lengths mgCD1 and mgCD2.
            rg1.StartPointOffsetValue = -1 * mgCD1;
            rg1.EndPointOffsetValue = -1 * mgCD2;

            if (rg1.Size != "0")
                rg1.Insert();


            //创建中间横筋
            if (IsDefaultValue(Data.gzDistLst))
                Data.gzDistLst = $"{kd - Data.bhcLeft - Data.bhcRight - 10 - double.Parse(Data.gjSize2) - 2 * double.Parse(Data.gjSize3)}";

            // The default cross-bar list is a single gap: width minus side covers, 10, one bar-2
            // diameter and two stirrup diameters. Example: 300-20-20-10-16-16 = 218.
            DistanceList gzdl = (DistanceList)converter.ConvertFromString(Data.gzDistLst);

            double gzd = 0;
            for (int i = 0; i < gzdl.Count; i++)
                gzd += gzdl[i].Value;


            // Unless gzDist is set, the cross bars are centred across the width and shifted by
            // half the difference between the side covers; for example, (300-218)/2 = 41, so bars
            // sit at Y=41 and Y=259.
            double gzofs = IsDefaultValue(Data.gzDist) ? (kd - gzd) * 0.5 + (Data.bhcLeft - Data.bhcRight) * 0.5 : Data.gzDist;


            // Each cross bar stops 20 short of both end edges.
            double extd = 20;

            Line l1 = new Line(pt1, pt4);
            Line l2 = new Line(pt2, pt3);

            // Starts at -1 so the first bar lies at the starting offset; each later pass adds one
            // spacing, so a list of n gaps gives n+1 bars.
            for (int i = -1; i < gzdl.Count; i++)
            {
                if (i >= 0)
                    gzofs += gzdl[i].Value;

                // Cutting both end edges with a plane at constant Y makes each cross bar follow
                // slanted ends.
                GeometricPlane gp = new GeometricPlane(new Point(0, gzofs), new Vector(0, 1, 0));

                Point pin1 = Intersection.LineToPlane(l1, gp);
                Point pin2 = Intersection.LineToPlane(l2, gp);

                // Moves both ends inward; this assumes pt1→pt4 is the start edge and pt2→pt3 the
                // far edge at larger X.
                pin1.X += extd;
                pin2.X -= extd;

                Polygon pgis = new Polygon();
                pgis.Points.Add(pin2);
                pgis.Points.Add(pin1);


                //横向钢筋
                SingleRebar ptmpr = new SingleRebar();

                ptmpr.Name = Data.gjName2;
                ptmpr.NumberingSeries.Prefix = Data.gjPrefix2;
                ptmpr.NumberingSeries.StartNumber = Data.gjStartNo2;
                ptmpr.Grade = Data.gjGrade2;
                ptmpr.Size = Data.gjSize2;
                ptmpr.RadiusValues.Add(Data.gjRadius2);
                ptmpr.Class = (int)Math.Round(double.Parse(Data.gjSize2), 0);
                ptmpr.Father = cp;

                ptmpr.FromPlaneOffset = 0;

                ptmpr.Polygon = pgis;
                // Placed one stirrup diameter above bottom cover, at the same level as the bottom
                // longitudinal bars.
                ptmpr.OnPlaneOffsets.Add(Data.bhcBottom + double.Parse(Data.gjSize3));
                ptmpr.StartPointOffsetValue = 0;
                ptmpr.EndPointOffsetValue = 0;

                ptmpr.Insert();
            }


            // Runs only when the start edge is slanted by more than 10 in X; it adds bars
            // following the edge from pt4 to pt1.
            if (Math.Abs(pt1.X - pt4.X) > 10)
            {
                //控制边梁配箍
                RebarGroup rg3 = new RebarGroup();
                rg3.Father = cp;
                rg3.Name = Data.gjName3;
                rg3.NumberingSeries.Prefix = Data.gjPrefix3;
                rg3.NumberingSeries.StartNumber = Data.gjStartNo3;
                rg3.Grade = Data.gjGrade3;
                rg3.Size = Data.gjSize3;
                rg3.RadiusValues.Add(Data.gjRadius3);
                rg3.Class = (int)Math.Round(double.Parse(Data.gjSize3), 0);

                Polygon ply = new Polygon();

                ply.Points.Add(pt4);
                ply.Points.Add(pt1);
                rg3.Polygons.Add(ply);

                rg3.StartHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;
                rg3.EndHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;


                // The same offset is applied to the main, start and end planes of this group.
                rg3.FromPlaneOffset = 25.05;
                rg3.StartFromPlaneOffset = 25.05;
                rg3.EndFromPlaneOffset = 25.05;


                rg3.ExcludeType = BaseRebarGroup.ExcludeTypeEnum.EXCLUDE_TYPE_NONE;

                rg3.SpacingType = BaseRebarGroup.RebarGroupSpacingTypeEnum.SPACING_TYPE_EXACT_SPACINGS;

                rg3.Spacings.Add(0);

                rg3.StartPoint = pt1;
                rg3.EndPoint = pt2;

                rg3.OnPlaneOffsets.Add(Data.bhcBottom);

                rg3.StartPointOffsetValue = Data.bhcRight;
                rg3.EndPointOffsetValue = Data.bhcLeft;
                rg3.RadiusValues.Add(Data.gjRadius3);

                rg3.Insert();

            }

            // Mirror of the block above for the far edge pt2→pt3, with the side covers swapped at
            // the start and end offsets.
            if (Math.Abs(pt2.X - pt3.X) > 10)
            {
                //控制边梁配箍
                RebarGroup rg3 = new RebarGroup();
                rg3.Father = cp;
                rg3.Name = Data.gjName3;
                rg3.NumberingSeries.Prefix = Data.gjPrefix3;
                rg3.NumberingSeries.StartNumber = Data.gjStartNo3;
                rg3.Grade = Data.gjGrade3;
                rg3.Size = Data.gjSize3;
                rg3.RadiusValues.Add(Data.gjRadius3);
                rg3.Class = (int)Math.Round(double.Parse(Data.gjSize3), 0);

                Polygon ply = new Polygon();

                ply.Points.Add(pt2);
                ply.Points.Add(pt3);
                rg3.Polygons.Add(ply);

                rg3.StartHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;
                rg3.EndHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;


                rg3.FromPlaneOffset = 25.05;
                rg3.StartFromPlaneOffset = 25.05;
                rg3.EndFromPlaneOffset = 25.05;


                rg3.ExcludeType = BaseRebarGroup.ExcludeTypeEnum.EXCLUDE_TYPE_NONE;

                rg3.SpacingType = BaseRebarGroup.RebarGroupSpacingTypeEnum.SPACING_TYPE_EXACT_SPACINGS;

                rg3.Spacings.Add(0);

                rg3.StartPoint = pt2;
                rg3.EndPoint = pt1;

                rg3.OnPlaneOffsets.Add(Data.bhcBottom);

                rg3.StartPointOffsetValue = Data.bhcLeft;
                rg3.EndPointOffsetValue = Data.bhcRight;

                rg3.RadiusValues.Add(Data.gjRadius3);

                rg3.Insert();
            }


            //创建吊环钢筋
            if (IsDefaultValue(Data.hjDistLst))
                Data.hjDistLst = "0";

            // With the default list "0", hj is 0 and the lifting pair is centred at kd/2.
            DistanceList HJdl = (DistanceList)converter.ConvertFromString(Data.hjDistLst);

            double hj = 0;
            for (int i = 0; i < HJdl.Count; i++)
                hj += HJdl[i].Value;


            // Unless hjDist is set, the lifting pairs are centred across the width. Each pass
            // places two points at Y=0 and Y=2×hjofs, so the pair is symmetric about hjofs.
            double hjofs = IsDefaultValue(Data.hjDist) ? (kd - hj) * 0.5 : Data.hjDist;

            double hjY = 0;


            // Lifting components sit at mid-span in X, at the bottom level.
            double hjX = (cdStart + cdEnd) * 0.5;
            for (int i = 0; i < HJdl.Count + 1; i++)
            {
                Point hjp3 = new Point(hjX, hjY, -1 * Data.height);
                Point hjp4 = new Point(hjX, hjY + (hjofs - hjY) * 2, -1 * Data.height);


                Component hjComponent = new Component();

                // Component number kept as a fixed value; the component gets the plate and two
                // points as input.
                hjComponent.Number = 150000089;
                ComponentInput inHJ = new ComponentInput();
                inHJ.AddInputObject(cp);
                inHJ.AddOneInputPosition(hjp3);
                inHJ.AddOneInputPosition(hjp4);
                hjComponent.SetComponentInput(inHJ);
                // Attributes come from the saved attribute file named by attrName, which defaults
                // to "standard".
                hjComponent.LoadAttributesFromFile(Data.attrName);
                hjComponent.Insert();


                if (i < HJdl.Count)
                    hjofs += HJdl[i].Value;

                // Only the first inserted component is passed to CreaterDD, which reads that
                // component's child rebars.
                if (i == 0)
                    CreaterDD(cp, hjComponent);
            }






            // Mark placed 100 past cdStart, 200 inside the far long edge, and P1T above the
            // contour plane.
            Part mark = CreaterMark(new Point(cdStart + 100, kd - 200, Data.P1T - Data.height));
            if (mark != null)
            {
                // The mark's assembly is added to the plate's assembly, so both are numbered as
                // one assembly.
                Assembly assembly = cp.GetAssembly();
                assembly.Add(mark.GetAssembly());
                assembly.Modify();
            }

            return true;

        }


        /// <summary>
        /// Splits the bottom run of the first lifting component's rebar into bar pairs near evenly
        /// spaced stations and the remaining points. For each matched pair it places a mark. It
        /// then passes the matched pairs and the rest to CreaterDGJ as two separate groups.
        /// </summary>
        private void CreaterDD(Part part, Component cmpt)
        {
            ModelObjectEnumerator moe = cmpt.GetChildren();
            SingleRebar firstsr = null;
            while (moe.MoveNext())
            {
                // Takes the first child SingleRebar whose polygon has more than three points;
                // without one, nothing is created.
                if (moe.Current is SingleRebar sr && sr.Polygon.Points.Count > 3)
                {
                    firstsr = sr;
                    break;
                }
            }


            if (firstsr != null)
            {
                List<Point> linepts = firstsr.Polygon.Points.Cast<Point>().ToList();

                // Points within 1 of the lowest Z are treated as the bottom run.
                double zmin = linepts.Min(n => n.Z);

                // Points within 1 of the lowest Z form the bar's bottom run.
                List<Point> linep1pt = linepts.Where(s => (s.Z - zmin) < 1).ToList();

                double dQt = Data.ddDist1;
                double dJg = Data.ddDist2;
                // Stations span the range between ddDist1 in from cdStart and ddDist1 in from
                // cdEnd.
                double len = Math.Round(cdEnd - cdStart - dQt * 2, 0);

                // The station count is rounded up, so the actual step is at most ddDist2. Example:
                // span 6000, 600 and 2200 give len 4800, 3 steps of 1600, and stations at
                // cdStart+600, 2200, 3800 and 5400.
                int num = (int)Math.Ceiling(len / dJg);
                double stationDist = len / num;

                List<double> xs = new List<double>();
                // num+1 stations, including both ends of the range.
                for (int i = 0; i <= num; i++)
                {
                    double x1 = cdStart + dQt + i * stationDist;
                    xs.Add(x1);
                }

                List<Point> diaoPt = new List<Point>();
                // Bottom points are taken as consecutive pairs. A pair whose midpoint X lies
                // within 100 of any station is moved to diaoPt.
                for (int i = 0; i < linep1pt.Count - 1; i++)
                {
                    Point pt1 = linep1pt[i];
                    Point pt2 = linep1pt[i + 1];
                    double midDist = (pt1.X + pt2.X) * 0.5;

                    double mindist = xs.Select(s => new { s1 = s, s2 = Math.Abs(midDist - s) }).OrderBy(s => s.s2).Select(d => d.s2).First();
                    if (mindist < 100)
                    {
                        diaoPt.Add(pt1);
                        diaoPt.Add(pt2);

                        // Mark apex at the first point of the pair, shifted 100 in X and P1T up.
                        CreaterDMark(pt1 + new Point(100, 0, Data.P1T), part);

                        // Removes the higher index first so that the lower one stays valid; i--
                        // makes the next pass look at the pair that moved into this position.
                        linep1pt.RemoveAt(i + 1);
                        linep1pt.RemoveAt(i);
                        i--;
                    }
                }

                // Unmatched points give the non-lifting group and matched pairs the lifting group;
                // CreaterDGJ returns early on an empty list.
                CreaterDGJ(part, linep1pt, false);
                CreaterDGJ(part, diaoPt, true);
            }


        }


        /// <summary>
        /// Creates one rebar group across the width at the bottom. Its bars sit at the X positions
        /// of pts, spaced by the X gaps between consecutive points in list order. Example: X 1000,
        /// 1100, 2600 give spacings 100 and 1500 from xmin to xmax.
        /// </summary>
        private void CreaterDGJ(Part part, List<Point> pts, bool diaodian)
        {
            if (pts == null || pts.Count == 0)
                return;

            double xmin = pts.Min(n => n.X);
            double xmax = pts.Max(n => n.X);
            double height = -Data.height;



            RebarGroup rg4 = new RebarGroup();
            rg4.Father = part;

            if (diaodian)
            {
                rg4.Name = Data.gjName4;
                rg4.NumberingSeries.Prefix = Data.gjPrefix4;
                rg4.NumberingSeries.StartNumber = Data.gjStartNo4;
                rg4.Grade = Data.gjGrade4;
                rg4.Size = Data.gjSize4;
                rg4.RadiusValues.Add(Data.gjRadius4);
                // Lifting bars use bar set 4 with class 13; other bars use set 5 with class 8.
                rg4.Class = 13;
            }
            else
            {
                rg4.Name = Data.gjName5;
                rg4.NumberingSeries.Prefix = Data.gjPrefix5;
                rg4.NumberingSeries.StartNumber = Data.gjStartNo5;
                rg4.Grade = Data.gjGrade5;
                rg4.Size = Data.gjSize5;
                rg4.RadiusValues.Add(Data.gjRadius5);
                rg4.Class = 8;
            }


            // An empty size skips the group; gjSize5 defaults to "", so by default only
            // lifting-point bars are created.
            if (rg4.Size == "")
                return;

            Polygon ply4 = new Polygon();

            // The bar shape runs across Y from the left cover to kd minus the right cover, at the
            // bottom level.
            ply4.Points.Add(new Point(cdStart, Data.bhcLeft, height));
            ply4.Points.Add(new Point(cdStart, kd - Data.bhcRight, height));

            rg4.Polygons.Add(ply4);



            rg4.FromPlaneOffset = 0;
            rg4.StartFromPlaneOffset = 0;
            rg4.EndFromPlaneOffset = 0;

            rg4.SpacingType = BaseRebarGroup.RebarGroupSpacingTypeEnum.SPACING_TYPE_EXACT_SPACINGS;
            // The distribution runs along X between the outermost given points.
            rg4.StartPoint = new Point(xmin, kd, height);
            rg4.EndPoint = new Point(xmax, kd, height);

            rg4.OnPlaneOffsets.Add(-Data.bhcBottom);

            // Spacings come straight from the list order, so pts must be ordered by rising X for
            // the bars to land on the points.
            for (int i = 1; i < pts.Count; i++)
            {
                Point pt1 = pts[i];
                Point pt0 = pts[i - 1];
                rg4.Spacings.Add(pt1.X - pt0.X);
            }
            rg4.Insert();
        }

        /// <summary>
        /// Inserts a flat seven-point arrow pointing +Y: tip at +200, shoulders ±75 at +100, and a
        /// stem ±30 wide from 0 to 100. It returns the part, or null when the insert fails, and Run
        /// then skips the assembly step.
        /// </summary>
        private Part CreaterMark(Point pto)
        {
            //创建混凝土构件

            //轮廓
            ContourPlate cp2 = new ContourPlate();
            // Offsets are relative to pto, so the stem's base centre sits at pto.
            cp2.Contour.AddContourPoint(new ContourPoint(pto + new Point(0, 200, 0), new Chamfer { }));
            cp2.Contour.AddContourPoint(new ContourPoint(pto + new Point(-75, 100, 0), new Chamfer { }));
            cp2.Contour.AddContourPoint(new ContourPoint(pto + new Point(-30, 100, 0), new Chamfer { }));
            cp2.Contour.AddContourPoint(new ContourPoint(pto + new Point(-30, 0, 0), new Chamfer { }));
            cp2.Contour.AddContourPoint(new ContourPoint(pto + new Point(30, 0, 0), new Chamfer { }));
            cp2.Contour.AddContourPoint(new ContourPoint(pto + new Point(30, 100, 0), new Chamfer { }));
            cp2.Contour.AddContourPoint(new ContourPoint(pto + new Point(75, 100, 0), new Chamfer { }));


            cp2.Profile.ProfileString = "1";
            cp2.Material.MaterialString = "C40";
            cp2.PartNumber.Prefix = "混凝土_YKL-1";
            cp2.PartNumber.StartNumber = 1;
            cp2.AssemblyNumber.Prefix = "BJ";//构件号
            cp2.AssemblyNumber.StartNumber = 1;//构件号
            cp2.Name = "安装标记1";

            cp2.Class = "12";
            cp2.Position.Plane = Position.PlaneEnum.MIDDLE;
            cp2.Position.Depth = Position.DepthEnum.FRONT;
            cp2.Position.Rotation = Position.RotationEnum.FRONT;
            cp2.CastUnitType = Part.CastUnitTypeEnum.CAST_IN_PLACE;

            // Only an inserted part is returned; the caller joins it to the plate's assembly.
            if (cp2.Insert())
            {
                return cp2;
            }
            else
                return null;
        }

        /// <summary>
        /// Inserts a triangular lifting-point mark and adds it to the assembly of pmain. Returns
        /// null and leaves the assembly unchanged when the insert fails.
        /// </summary>
        private Part CreaterDMark(Point pto, Part pmain)
        {
            ContourPlate cp2 = new ContourPlate();
            // Base corners ±75 in X at 150 in +Y, with the apex at pto.
            cp2.Contour.AddContourPoint(new ContourPoint(pto + new Point(-75, 150, 0), new Chamfer { }));
            cp2.Contour.AddContourPoint(new ContourPoint(pto + new Point(75, 150, 0), new Chamfer { }));
            cp2.Contour.AddContourPoint(new ContourPoint(pto, new Chamfer { }));


            cp2.Profile.ProfileString = "1";
            cp2.Material.MaterialString = "C40";
            cp2.PartNumber.Prefix = "混凝土_YKL-1";
            cp2.PartNumber.StartNumber = 1;
            cp2.AssemblyNumber.Prefix = "BJ";//构件号
            cp2.AssemblyNumber.StartNumber = 1;//构件号
            cp2.Name = "吊点";
            cp2.Class = "12";
            cp2.Position.Plane = Position.PlaneEnum.MIDDLE;
            cp2.Position.Depth = Position.DepthEnum.FRONT;
            cp2.Position.Rotation = Position.RotationEnum.FRONT;
            cp2.CastUnitType = Part.CastUnitTypeEnum.CAST_IN_PLACE;

            // The assembly is changed only after a successful insert; Modify writes the new member
            // to the model.
            if (cp2.Insert())
            {
                Assembly assembly = pmain.GetAssembly();
                assembly.Add(cp2.GetAssembly());

                assembly.Modify();
                return cp2;
            }
            else
                return null;
        }


    }
}
