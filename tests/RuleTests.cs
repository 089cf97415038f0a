// The rules, branches and error paths the jobs rest on, related cases grouped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObvaDex.DataAccessLayer;
using ObvaDex.Logic.Handlers;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Xunit;

namespace ObvaDex.Tests
{
    public class RuleTests : Harness
    {
        /// <summary>
        /// Two points for a straight pipe running from the origin 100 units along X. Tests place
        /// valves at points on it, such as "20,0" or "50,0".
        /// </summary>
        static readonly string[] OnPipe = { "0,0", "100,0" };

        [Fact]
        public void Library_ListsInItsOrderWhatThisCompanySees() => Job(() =>
        {
            // The cast means the test also expects GetRecords to return a List. Any other
            // collection type would throw InvalidCastException here, before any assertion runs.
            var names = ((List<pidDimension>)repoDimension.GetRecords()).Select(d => d.Name);
            // The expected names are not alphabetical: DN sizes come first, then Ø sizes, inch
            // sizes and the rest. So this checks the order the records come back in, and any
            // added, dropped or reordered row fails it.
            Assert.Equal(new[] { "DN15", "DN25", "DN40", "DN50", "DN100", "Ø12", "Ø22", "1/2\"", "1\"", "1 1/2\"", "2\"", "2x3", "300", "Special" }, names);
            Assert.Equal(new[] { "Bilge", "Fresh Water", "Fuel", "Grey Water", "Sea Water" }, repoPipeSystem.GetRecords().Select(r => r.Name));

            // Components of other companies are not offered.
            Run("npidAddComponent");
            var form = Open<FormAddComponent>();
            // The combo items are sorted before the comparison, so only the set of types is
            // checked, not the order the combo shows them in.
            Assert.Equal(new[] { "EQUIPMENT", "FITTING", "HOSE", "SYMBOLS", "VALVE" }, Find<ComboBox>(form, "cbType").Items.Cast<string>().OrderBy(t => t));
            // No sort is applied here, so the list must show Ball Valve before Gate Valve.
            Assert.Equal(new[] { "Ball Valve", "Gate Valve" }, Find<ListView>(form, "lvComponent").Items.Cast<ListViewItem>().Select(i => i.Text));

            // A type typed into the combo, then a search: the type's components (none here).
            Find<ComboBox>(form, "cbType").Text = "VALV";
            // "Gate" matches Gate Valve by itself, yet the list is expected empty. So the search
            // is expected to combine with the type text "VALV" rather than ignore it.
            Find<TextBox>(form, "tbSearch").Text = "Gate";
            Assert.Empty(Find<ListView>(form, "lvComponent").Items);
        });

        [Fact]
        public void DrawPipe_CancelAndUndoLeaveNoStrayObject() => Job(() =>
        {
            // The system form is closed as soon as it is shown, so the command ends before any
            // pick. The document must then hold nothing.
            WhenShown<FormSelSystem>(f => f.Close());
            Run("npidDrawPipe");
            Assert.Empty(Doc.Objects);

            // A zero-length first segment is undone; the pipe starts at the next line.
            var pipe = DrawPipe("Bilge", "DN50", "Stainless Steel", "0,0", "0,0", "10,0", "50,0");
            // Traced: the picks go 0,0 then 0,0 again, then 10,0 and 50,0. The expected start of
            // 10,0 shows that the first pick is dropped along with the zero-length segment.
            Assert.Equal(new Point3d(10, 0, 0), ((Curve)pipe.Geometry).PointAtStart);
            // The second draw is cancelled with Esc after the three choices. Assert.Single then
            // shows that the cancel added nothing beside the first pipe.
            WithSystem("npidDrawPipe", "Bilge", "DN50", "Stainless Steel", "Esc");
            Assert.Single(Doc.Objects);
        });

        [Fact]
        public void CountLabel_GoesOnPastARefusedRowAndAnUnknownSystem() => Job(() =>
        {
            // Labelling is given project 1 here. CountLabel_NeedsAProject below runs without it
            // and expects a message instead of labels.
            Properties.Settings.Default.projectId = 1;
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            Place("VALVE", "Ball Valve", "20,0");
            Place("VALVE", "Gate Valve", "40,0", "60,0");
            // The database refuses a row for a component it does not hold.
            using (var db = new pnidEntities())
                db.Database.ExecuteSqlCommand("CREATE TRIGGER refuse BEFORE INSERT ON projectComponent WHEN NEW.ComponentID = 999 BEGIN SELECT RAISE(ABORT, 'no such component'); END");
            var ball = Blocks("Ball Valve")[0];
            // Points the ball valve at the refused component id so that its insert hits the
            // trigger.
            ball.Attributes.SetUserString("NPIDComponentID", "999");
            var gates = Blocks("Gate Valve");
            // Gives the second gate an unknown system together with the code "-".
            gates[1].Attributes.SetUserString("NPIDSystem", "Ballast");
            gates[1].Attributes.SetUserString("NPIDSysCode", "-");
            Run("npidCountLabel", "");

            Assert.Null(ball.Attributes.GetUserString("NPIDlabel"));
            // The valid gate gets VB12-1, not VB11-1. So the ball valve placed before it still
            // takes group number 11 though its row is refused. The Ballast gate gets V11-1, with
            // no system letters, and starts its own count.
            Assert.Equal(new[] { "VB12-1", "V11-1" }, gates.Select(g => g.Attributes.GetUserString("NPIDlabel")));
        });

        [Fact]
        public void CountLabel_GroupsCertifiedApartAndContinuesAfterTheHighestNumber() => Job(() =>
        {
            Properties.Settings.Default.projectId = 1;
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            Place("VALVE", "Gate Valve", "10,0", "20,0", "30,0");
            var valves = Blocks("Gate Valve");
            // Marks the third gate certified while the first two stay plain.
            valves[2].Attributes.SetUserString("NPIDCertified", "Certified");
            Run("npidCountLabel", "");
            // Traced: the two plain gates share group 11 and are numbered 1 and 2. The certified
            // gate of the same type gets its own group, 12, numbered from 1.
            Assert.Equal(new[] { "VB11-1", "VB11-2", "VB12-1" }, valves.Select(v => v.Attributes.GetUserString("NPIDlabel")));
            using (var db = new pnidEntities())
                Assert.StartsWith("Certified", db.projectComponent.Single(r => r.Label == "VB12-1").Notes);

            // The middle one is deleted: a new one continues after the highest number left.
            Doc.Objects.Delete(valves[0], true, true);
            Place("VALVE", "Gate Valve", "40,0");
            Run("npidCountLabel", "");
            Assert.Equal("VB11-3", Blocks("Gate Valve").Last().Attributes.GetUserString("NPIDlabel"));
        });

        [Fact]
        public void CountLabel_KeepsEachGroupsNumberAndNumbersEachSystemApart() => Job(() =>
        {
            Properties.Settings.Default.projectId = 1;
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            Place("VALVE", "Gate Valve", "20,0");
            // Labels are run after each placement. So this checks that existing labels and group
            // numbers survive later runs.
            Run("npidCountLabel", "");
            Place("VALVE", "Ball Valve", "50,0");
            Run("npidCountLabel", "");
            Place("VALVE", "Gate Valve", "80,0");
            Run("npidCountLabel", "");
            // The Gate Valve group keeps 11 across runs, and the second gate continues it as 11-2.
            // The Ball Valve placed in between takes the next group, 12.
            Assert.Equal(new[] { "VB11-1", "VB11-2" }, Blocks("Gate Valve").Select(v => v.Attributes.GetUserString("NPIDlabel")));
            Assert.Equal("VB12-1", Blocks("Ball Valve")[0].Attributes.GetUserString("NPIDlabel"));

            // Fresh Water ("VFW") groups are not counted for Fuel ("VF").
            DrawPipe("Fresh Water", "DN25", "Copper Nickel", "0,50", "100,50");
            DrawPipe("Fuel", "DN40", "PVC", "0,100", "100,100");
            // Places one gate on the Fresh Water pipe at y 50 and one on the Fuel pipe at y 100.
            Place("VALVE", "Gate Valve", "50,50", "50,100");
            Run("npidCountLabel", "");
            // Skip(2) passes over the two Bilge gates. Each new system starts at 11-1, so Fuel's
            // count is not raised by the VFW labels that also begin with "VF".
            Assert.Equal(new[] { "VFW11-1", "VF11-1" }, Blocks("Gate Valve").Skip(2).Select(v => v.Attributes.GetUserString("NPIDlabel")));
        });

        [Fact]
        public void CountLabel_ResetAsksFirstAndRenumbers() => Job(() =>
        {
            Properties.Settings.Default.projectId = 1;
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            Place("VALVE", "Gate Valve", "10,0", "20,0");
            Run("npidCountLabel", "");
            // Removes VB11-1, leaving one gate labelled VB11-2.
            Doc.Objects.Delete(Blocks("Gate Valve")[0], true, true);

            AnswerMessageBox("No");
            // Answering No to the question leaves the existing label untouched.
            Run("npidCountLabel", "CountType", "");
            Assert.Equal("VB11-2", Blocks("Gate Valve")[0].Attributes.GetUserString("NPIDlabel"));

            AnswerMessageBox("Yes");
            // After Yes the remaining gate is renumbered from 1.
            Run("npidCountLabel", "");
            Assert.Equal("VB11-1", Blocks("Gate Valve")[0].Attributes.GetUserString("NPIDlabel"));
            var kept = Blocks("Gate Valve")[0].Id.ToString();
            using (var db = new pnidEntities())
            {
                // Two rows remain although one block is left. The kept block's row, matched by its
                // Guid string, holds the new label.
                Assert.Equal(2, db.projectComponent.Count());
                Assert.Equal("VB11-1", db.projectComponent.Single(r => r.Guid == kept).Label);
            }
            // Two answers are used, one for each of the two runs above.
            Assert.Equal(2, Answered);
        });

        [Fact]
        public void CountLabel_NeedsAProject() => Job(() =>
        {
            Place("VALVE", "Gate Valve", "10,0");
            AnswerMessageBox();
            Run("npidCountLabel", "");
            // Without a project id the command shows one message and writes no label.
            Assert.Null(Blocks("Gate Valve")[0].Attributes.GetUserString("NPIDlabel"));
            Assert.Equal(1, Answered);
        });

        [Fact]
        public void IntersectionBlocks_SkipSharedEndsAndReuseTheirDefinitions() => Job(() =>
        {
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            DrawPipe("Bilge", "DN50", "Stainless Steel", "100,0", "100,100");
            Run("npidAddIntersectionBlocks", "");
            // The two Bilge pipes only meet at their shared end 100,0. That is not treated as a
            // crossing, so no block is inserted.
            Assert.Empty(Doc.Objects.OfType<InstanceObject>());

            // The Fuel pipe crosses the Bilge pipe at 50,0.
            DrawPipe("Fuel", "DN25", "PVC", "50,-50", "50,50");
            Run("npidAddIntersectionBlocks", "Scale=x5", "");
            // Running the command again adds a second JUMP at the same crossing rather than
            // skipping the existing one. Both are asserted below.
            Run("npidAddIntersectionBlocks", "Scale=x1", "");
            Assert.All(Blocks("JUMP"), b => Assert.Equal(new Point3d(50, 0, 0), b.InsertionPoint));
            Assert.Equal(2, Blocks("JUMP").Length);
            var jumps = Blocks("JUMP");
            // The x5 block is expected to be five times as wide as the x1 block, to six decimal
            // places.
            Assert.Equal(5, Size(jumps[0]).Item1 / Size(jumps[1]).Item1, 6);

            // A symbol stored around another base point: each crossing's JUMP, new definition or
            // reused, sits on its crossing.
            using (var db = new pnidEntities()) { db.Component.Find(523).Data = csMethods.Serialize(jumps[1]); db.SaveChanges(); }
            Doc = RhinoDoc.Create(null);
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            DrawPipe("Fuel", "DN25", "PVC", "20,-50", "20,50");
            DrawPipe("Fuel", "DN25", "PVC", "70,-50", "70,50");
            Run("npidAddIntersectionBlocks", "");
            // The crossings are sorted by X, so the assertion does not depend on the order in
            // which the blocks were added.
            Assert.Equal(new[] { new Point3d(20, 0, 0), new Point3d(70, 0, 0) }, Blocks("JUMP").Select(b => b.InsertionPoint).OrderBy(p => p.X));
            // Measures each block's geometry centre relative to its insertion point. Equal
            // offsets, to nine decimals, mean the second crossing's block is not shifted compared
            // with the first.
            var offsets = Blocks("JUMP").Select(b => b.Geometry.GetBoundingBox(true).Center - b.InsertionPoint).ToArray();
            Assert.Equal(offsets[0].X, offsets[1].X, 9);
            Assert.Equal(offsets[0].Y, offsets[1].Y, 9);
        });

        [Fact]
        public void DimensionCheck_PairsInchSizesWithDN() => Job(() =>
        {
            DrawPipe("Bilge", "DN40", "Stainless Steel", OnPipe);
            Place("VALVE", "Gate Valve", "20,0", "40,0", "60,0");
            var valves = Blocks("Gate Valve");
            valves[0].Attributes.SetUserString("NPIDDimension", "1 1/2\"");
            valves[1].Attributes.SetUserString("NPIDDimension", "2\"");
            // On a DN40 pipe the expected pairing is: 1 1/2" matches, while 2" and "Special" do
            // not.
            valves[2].Attributes.SetUserString("NPIDDimension", "Special");
            // A pipe without a dimension: its valve is mismatched, the check goes on.
            var bare = DrawPipe("Bilge", "DN40", "Stainless Steel", "0,50", "100,50");
            Place("VALVE", "Gate Valve", "20,50");
            // The dimension is removed after the valve is placed, so the valve was placed while
            // the pipe still had one.
            bare.Attributes.DeleteUserString("NPIDDimension");
            AnswerMessageBox();

            // Calls the two steps directly: the first collects components and pipes, and the
            // second compares them.
            var (comps, pipes) = CmdControlCompDims.getPIDCompsLines(Doc);
            var wrong = CmdControlCompDims.getDimMismatchObjs(Doc, comps, pipes);
            // Expected mismatches in placement order: the 2" valve, the Special valve and the
            // valve on the bare pipe.
            Assert.Equal(new[] { valves[1].Id, valves[2].Id, Blocks("Gate Valve")[3].Id }, wrong.Select(o => o.Id));
            // An answer is queued but none is used, so these two methods show no message box.
            Assert.Equal(0, Answered);
        });

        [Fact]
        public void Panel_ShowsLabelPrefixOrVaries() => Job(() =>
        {
            Place("VALVE", "Gate Valve", "10,0", "20,0");
            var valves = Blocks("Gate Valve");
            valves[0].Attributes.SetUserString("NPIDlabel", "VB12-1");
            valves[1].Attributes.SetUserString("NPIDlabel", "VB12-2");
            Run("SelAll");
            var panel = (ucBlockInfo)Rhino.UI.Panels.GetPanel(ucBlockInfo.PanelId);
            // Both labels share "VB12" before the last dash, so the panel shows that shared part.
            Assert.Equal("VB12", Find<Label>(panel, "lblID").Text);

            // Clears the selection before changing the label so that the next SelAll makes the
            // panel read the labels again.
            Run("SelNone");
            valves[1].Attributes.SetUserString("NPIDlabel", "VB11-1");
            Run("SelAll");
            // VB11 and VB12 differ, so the panel shows "varies".
            Assert.Equal("varies", Find<Label>(panel, "lblID").Text);
        });

        [Fact]
        public void Panel_BringsTheCacheOffersEarlierModelsAndChangesTypes() => Job(() =>
        {
            Properties.Settings.Default.projectId = 1;
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            Place("VALVE", "Gate Valve", "20,0");
            var first = Blocks("Gate Valve")[0];
            Doc.Objects.Select(first.Id, true, true);
            var panel = (ucBlockInfo)Rhino.UI.Panels.GetPanel(ucBlockInfo.PanelId);
            Pick(Find<ComboBox>(panel, "cbBrand"), "Alfa");
            Find<ComboBox>(panel, "cbModel").Text = "X1";
            Pick(Find<ComboBox>(panel, "cbConnType"), "Welded");
            Run("SelNone");
            Click(panel, "Bring From Cache");
            Run("npidCountLabel", "");

            // A new valve of that brand and model takes the connection from the cache.
            Place("VALVE", "Gate Valve", "60,0");
            var second = Blocks("Gate Valve")[1];
            Doc.Objects.Select(second.Id, true, true);
            var models = Find<ComboBox>(panel, "cbModel");
            // The second valve's model list at first lacks X1.
            Assert.DoesNotContain("X1", models.Items.Cast<string>());
            Pick(Find<ComboBox>(panel, "cbBrand"), "Bravo");
            // Switching brand away and back rebuilds the model list, which then offers the model
            // typed earlier for Alfa.
            Pick(Find<ComboBox>(panel, "cbBrand"), "Alfa");
            Assert.Contains("X1", models.Items.Cast<string>());
            // Sets the model on the block directly. The valve is then deselected and reselected so
            // that the panel reads the new value before the cache is applied.
            second.Attributes.SetUserString("NPIDModel", "X1");
            Run("SelNone");
            Doc.Objects.Select(second.Id, true, true);
            Click(panel, "Bring From Cache");
            // The connection type saved with brand Alfa and model X1 is filled in from the cache.
            Assert.Equal("Welded", second.Attributes.GetUserString("NPIDConnType"));

            // Queued before the click. When the component form opens, Ball Valve is chosen and
            // Change is pressed.
            WhenShown<FormAddComponent>(f =>
            {
                Find<ListView>(f, "lvComponent").Items.Cast<ListViewItem>().Single(i => i.Text == "Ball Valve").Selected = true;
                Click(f, "Change");
            });
            Click(panel, "Change Block Type");
            // The replacement sits at the second valve's point 60,0, while the first gate stays as
            // it was.
            Assert.Equal(new Point3d(60, 0, 0), Blocks("Ball Valve").Single().InsertionPoint);
            Assert.Single(Blocks("Gate Valve"));
        });

        [Fact]
        public void ApplyScale_ScalesAboutThePipeRelativeToTheStoredScale() => Job(() =>
        {
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            Place("VALVE", "Gate Valve", "50,0");
            var valve = Blocks("Gate Valve")[0];
            // Width is measured again on each call. "one" holds the width before any scale is
            // applied.
            Func<double> width = () => Size(valve).Item1;
            var one = width();

            Assert.True(csGeometryHandler.ApplyScale(valve, "2"));
            Assert.Equal(2 * one, width(), 6);
            // The scale is absolute, not cumulative. Traced: 2 and then 3 gives three times the
            // original width, not six.
            Assert.True(csGeometryHandler.ApplyScale(valve, "3"));
            Assert.Equal(3 * one, width(), 6);
            Assert.Equal("3", valve.Attributes.GetUserString("NPIDScale"));
            // The valve is scaled about its point on the pipe, so its insertion point stays at
            // 50,0.
            Assert.Equal(new Point3d(50, 0, 0), valve.InsertionPoint);

            // A blank scale is refused and returns false.
            Assert.False(csGeometryHandler.ApplyScale(valve, " "));

            // A decimal comma culture reads and writes the scale as any other.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal separator, and a culture-bound parse would read
            // "1.5" as 15. The expected 1.5 times width shows that the scale is read independently
            // of the culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.True(csGeometryHandler.ApplyScale(valve, "1.5"));
                Assert.Equal(1.5 * one, width(), 6);
                Assert.True(csGeometryHandler.ApplyScale(valve, "3"));
                Assert.Equal(3 * one, width(), 6);
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }

            valve.Attributes.DeleteUserString("NPIDOnPipeGuid");
            // Without the pipe guid the call still returns true, but the width stays at three
            // times the original.
            Assert.True(csGeometryHandler.ApplyScale(valve, "1"));
            Assert.Equal(3 * one, width(), 6);
        });

        [Fact]
        public void Layers_ChainIsBuiltOnceAndReused() => Job(() =>
        {
            var gate = csLayerHandler.getComponentLayerIndex("Bilge", "VALVE", "Gate Valve");
            // Counts the layers after the first chain exists, so only the layers added by the next
            // two calls are measured.
            var count = Doc.Layers.Count();
            var ball = csLayerHandler.getComponentLayerIndex("Bilge", "VALVE", "Ball Valve");
            var pipe = csLayerHandler.getPipeLayerIndex("Bilge", "DN50-SS", System.Drawing.Color.Red);

            Assert.Equal("NPID::Bilge::VALVE::Gate Valve", Doc.Layers[gate].FullPath);
            Assert.Equal("NPID::Bilge::VALVE::Ball Valve", Doc.Layers[ball].FullPath);
            // The ball valve and pipe calls add three layers in total.
            Assert.Equal(count + 3, Doc.Layers.Count());
            // Asking for the gate chain again returns the same index.
            Assert.Equal(gate, csLayerHandler.getComponentLayerIndex("Bilge", "VALVE", "Gate Valve"));
            Assert.Equal(System.Drawing.Color.Red, Doc.Layers[pipe].Color);
            // The system layer NPID::Bilge takes the pipe colour as well as the pipe layer.
            Assert.Equal(System.Drawing.Color.Red, Doc.Layers[Doc.Layers.FindByFullPath("NPID::Bilge", -1)].Color);
        });

        [Fact]
        public void BomTable_UsesUnitColumnsThenTheTableItFinds() => Job(() =>
        {
            // Static input for the table: one row keyed VB11 with a count of 2.
            FormCreateBOM.compInfos = new Dictionary<string, CmdCreateBOM.componentInfo>
            {
                ["VB11"] = new CmdCreateBOM.componentInfo { compID = "VB11", name = "Gate Valve", count = 2, dim = "DN50" }
            };
            // With no table in the document, Point3d.Unset is returned.
            Assert.Equal(Point3d.Unset, CmdCreateBOM.getPreDefinedBOMParameters());
            FormCreateBOM.AddBOMTableToDoc(0, 0, 10, 10, 4, 1, 3, 1);
            var col2 = Doc.Objects.Single(o => o.Attributes.GetUserString("NPIDTableCol2") != null);
            // With these arguments, the default column 2 line starts at X 130.
            Assert.Equal(130, ((Curve)col2.Geometry).PointAtStart.X);

            // The found table's column places and header scales are kept.
            Doc.Objects.Transform(col2.Id, Transform.Translation(new Vector3d(20, 0, 0)), true);
            var header = (TextObject)Doc.Objects.Single(o => o.Attributes.GetUserString("NPIDTableIDHeader") != null);
            header.TextGeometry.DimensionScale = 2;
            Assert.Equal(new Point3d(0, 0, 0), CmdCreateBOM.getPreDefinedBOMParameters());
            // The found table sets the static col2X. Together with the header scale, it is kept
            // after the table is deleted and redrawn.
            Assert.Equal(150, FormCreateBOM.col2X);
            foreach (var part in Doc.Objects.Where(o => o.Attributes.GetUserString("isNPIDTablePart") != null).ToArray())
                Doc.Objects.Delete(part, true, true);
            FormCreateBOM.AddBOMTableToDoc(0, 0, 10, 10, 4, 1, 3, 1);

            Assert.Equal(150, ((Curve)Doc.Objects.Single(o => o.Attributes.GetUserString("NPIDTableCol2") != null).Geometry).PointAtStart.X);
            Func<string, double> scale = text => Doc.Objects.OfType<TextObject>().Single(t => t.TextGeometry.Text == text).TextGeometry.DimensionScale;
            Assert.Equal(2, scale("ID"));
            // Only the header keeps the found scale. The body text VB11 stays at 1.
            Assert.Equal(1, scale("VB11"));
        });

        [Fact]
        public void PipeCommands_ReportWhatIsMissing() => Job(() =>
        {
            // No project: the pipe is drawn but not recorded.
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            // Output collects the command-line text, where the missing project is reported. No
            // pipeLine row is written.
            Assert.Contains("Please select a project.", Output.ToString());
            using (var db = new pnidEntities()) Assert.Empty(db.pipeLine);

            // A plain curve has no pipe data for an arrow.
            Doc.Objects.AddLine(new Line(new Point3d(0, 50, 0), new Point3d(100, 50, 0)));
            AnswerMessageBox();
            Run("npidAddArrow", "50,50", "70,50");
            // The arrow command on a plain line is refused with a message and adds no text.
            Assert.Empty(Doc.Objects.OfType<TextObject>());

            // The pipe id text needs labelled pipes.
            AnswerMessageBox();
            Run("npidAddArrow", "TextType=PipeID", "50,0", "70,0");
            // The pipe at y 0 has no label, so the PipeID text is refused as well.
            Assert.Empty(Doc.Objects.OfType<TextObject>());
            Assert.Equal(2, Answered);
        });

        [Fact]
        public void AddComponent_NeedsAComponentAndAScale() => Job(() =>
        {
            Run("npidAddComponent");
            var form = Open<FormAddComponent>();
            AnswerMessageBox();
            // Add with no component selected shows a message.
            Click(form, "Add");
            Find<ListView>(form, "lvComponent").Items[0].Selected = true;
            Find<ComboBox>(form, "cbScale").Text = "";
            AnswerMessageBox();
            // An empty scale shows a message.
            Click(form, "Add");
            Find<ComboBox>(form, "cbScale").Text = "big";
            AnswerMessageBox();
            // A point is typed in advance, so a placement prompt would get one. The document still
            // stays empty, so the non-numeric scale stops the add before placement.
            RhinoApp.TypeLine("0,0");
            Click(form, "Add");
            Assert.Empty(Doc.Objects);
            Assert.Equal(3, Answered);
        });

        [Fact]
        public void PickingCommands_RefuseNonPidBlocks() => Job(() =>
        {
            Place("SYMBOLS", "JOIN", "0,0");
            AnswerMessageBox();
            // The JOIN symbol is refused by each of the three picking commands, with one message
            // each.
            Run("npidSelectSameType", "0,0");
            AnswerMessageBox();
            Run("npidMatchProperties", "0,0");
            AnswerMessageBox();
            Run("npidUpdateComponentGeometry", "0,0");
            // A component no longer in the library is refused too.
            Place("VALVE", "Gate Valve", "50,50");
            Blocks("Gate Valve")[0].Attributes.SetUserString("NPIDComponentID", "999");
            AnswerMessageBox();
            Run("npidUpdateComponentGeometry", "50,50");
            // Three refusals of the symbol plus one for the unknown component id.
            Assert.Equal(4, Answered);
        });
    }
}
