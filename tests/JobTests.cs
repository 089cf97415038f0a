// One test per job of ../shared/JOBS.md, each run from its start as the example host runs it.
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObvaDex.Forms;
using ObvaDex.View.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI;
using Xunit;

namespace ObvaDex.Tests
{
    /// <summary>
    /// Holds one xUnit fact per job. Each fact wraps its steps in Job, which the class inherits
    /// from Harness, and drives the plug-in through typed commands, forms and the library database.
    /// Facts that replace Doc with RhinoDoc.Create(null) continue in an empty document partway
    /// through.
    /// </summary>
    public class JobTests : Harness
    {
        /// <summary>
        /// Two points for a horizontal pipe 100 units long on the x axis. Components placed at x
        /// between 0 and 100 with y = 0 land on it, as 30,0 and 60,0 do in several jobs.
        /// </summary>
        static readonly string[] OnPipe = { "0,0", "100,0" };

        [Fact]
        public void Job01_LoadingThePlugInWiresItUp() => Job(() =>
        {
            // Reflection finds every Command subclass in the plug-in assembly and reads its public
            // static Instance property. A command without that property makes GetProperty return
            // null, so the test fails with a NullReferenceException rather than an assertion
            // message.
            foreach (var type in typeof(ObvaDexPlugIn).Assembly.GetTypes().Where(t => typeof(Command).IsAssignableFrom(t)))
                Assert.NotNull(type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static).GetValue(null));
            // State recorded while the plug-in loaded: the panel must have been shown, exactly one
            // version notice raised, and the don't-show-version value read back as "9.0.0".
            Assert.True(PanelShownAfterLoad);
            Assert.Equal(1, VersionNotices);
            Assert.Equal("9.0.0", DontShowVersionAfterLoad);

            // Add-object and command events reach csEventHandler.
            var table = new ObjectAttributes();
            // These two user strings make the new line look like a table part. The assertion below
            // expects the add-object handling to strip NPIDTableCol1 from it.
            table.SetUserString("isNPIDTablePart", "true");
            table.SetUserString("NPIDTableCol1", "true");
            var id = Doc.Objects.AddLine(new Line(Point3d.Origin, new Point3d(10, 0, 0)), table);
            Assert.Null(Doc.Objects.FindId(id).Attributes.GetUserString("NPIDTableCol1"));
            // Any command will do here. The only check is that the event handler stores the name
            // of the last command run.
            Run("SelNone");
            Assert.Equal("SelNone", csEventHandler.cmdName);
        });

        [Fact]
        public void Job02_PanelShowsHidesAndToggles() => Job(() =>
        {
            // The three modes are checked in order against the same panel id. Two Toggles in a row
            // must return the panel to its starting visibility, so each Toggle has to read the
            // current state rather than keep its own flag.
            var id = ucBlockInfo.PanelId;
            Run("ObvaDexCommand", "Hide");
            Assert.False(Panels.IsPanelVisible(id));
            Run("ObvaDexCommand", "Show");
            Assert.True(Panels.IsPanelVisible(id));
            Run("ObvaDexCommand", "Toggle");
            Assert.False(Panels.IsPanelVisible(id));
            Run("ObvaDexCommand", "Toggle");
            Assert.True(Panels.IsPanelVisible(id));
        });

        [Fact]
        public void Job03_PanelEditsTheSelectedComponents() => Job(() =>
        {
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            Place("VALVE", "Gate Valve", "30,0", "60,0");
            var valves = Blocks("Gate Valve");
            // Only the second valve gets a brand, so the two selected valves differ on NPIDBrand
            // and the panel must show "varies" for it.
            valves[1].Attributes.SetUserString("NPIDBrand", "Alfa");
            valves[1].CommitChanges();

            Run("SelAll");
            // The panel comes back as the plug-in's own control, so the test can reach its combo
            // boxes by name.
            var panel = (ucBlockInfo)Panels.GetPanel(ucBlockInfo.PanelId);
            Assert.Equal("Bilge", Find<ComboBox>(panel, "cbSystem").Text);
            Assert.Equal("DN50", Find<ComboBox>(panel, "cbDimension").Text);
            // Both valves share system and size, so those show a value. Brand differs (Alfa
            // against none), so it shows the placeholder "varies".
            Assert.Equal("varies", Find<ComboBox>(panel, "cbBrand").Text);

            // Setting the Text alone is expected to write the note to every selected valve. The
            // next assertion checks that the "varies" brand shown in the panel was not written
            // back onto the first valve.
            Find<ComboBox>(panel, "cbNotes").Text = "spare";
            Assert.All(valves, v => Assert.Equal("spare", v.Attributes.GetUserString("NPIDNote")));
            Assert.Null(valves[0].Attributes.GetUserString("NPIDBrand"));

            Run("SelNone");
            // With nothing selected the fields clear. Typing a note then must not reach the
            // valves: their system stays Bilge rather than taking the empty box value.
            Assert.Equal("", Find<ComboBox>(panel, "cbSystem").Text);
            Find<ComboBox>(panel, "cbNotes").Text = "released";
            Assert.All(valves, v => Assert.Equal("Bilge", v.Attributes.GetUserString("NPIDSystem")));

            // A valve off every pipe (no system) takes an edit too.
            Place("VALVE", "Gate Valve", "50,50");
            var loose = Blocks("Gate Valve")[2];
            // Selecting through Doc.Objects rather than a command still has to update the panel,
            // because the note typed next is expected on this valve.
            Doc.Objects.Select(loose.Id, true, true);
            Find<ComboBox>(panel, "cbNotes").Text = "loose";
            Assert.Equal("loose", loose.Attributes.GetUserString("NPIDNote"));

            // Narrowing to one type and selecting again writes nothing onto the valves.
            Run("SelNone");
            Place("VALVE", "Ball Valve", "80,0");
            Run("SelAll");
            // Narrowing the panel to Ball Valve and then clearing and reselecting everything must
            // leave the first Gate Valve without a brand. No value shown during the narrowed state
            // may leak onto it.
            Pick(Find<ComboBox>(panel, "cbCompNames"), "Ball Valve");
            Run("SelNone");
            Run("SelAll");
            Assert.Null(valves[0].Attributes.GetUserString("NPIDBrand"));
        });

        [Fact]
        public void Job04_ComponentsArePlacedAndTakeThePipe() => Job(() =>
        {
            // Runs from 0,0 to 0,100. The valve at 0,40 lies on this vertical pipe, while 50,50 is
            // off every pipe.
            var pipe = DrawPipe("Bilge", "DN50", "Stainless Steel", "0,0", "0,100");
            Place("VALVE", "Gate Valve", "0,40", "50,50");

            var valves = Blocks("Gate Valve");
            Assert.Equal(2, valves.Length);
            var onPipe = valves[0];
            Assert.Equal(new Point3d(0, 40, 0), onPipe.InsertionPoint);
            // A symbol laid along a horizontal pipe is wider than tall. On this vertical pipe the
            // assertion expects it rotated, so height exceeds width.
            var (width, height) = Size(onPipe);
            Assert.True(height > width, "turned to the vertical pipe");
            Assert.Equal("Bilge", onPipe.Attributes.GetUserString("NPIDSystem"));
            Assert.Equal("DN50", onPipe.Attributes.GetUserString("NPIDDimension"));
            Assert.Equal("B", onPipe.Attributes.GetUserString("NPIDSysCode"));
            // The valve records the id of the pipe it sits on. It also takes that pipe's system,
            // size and system code, and a layer named NPID::system::VALVE::type.
            Assert.Equal(pipe.Id.ToString(), onPipe.Attributes.GetUserString("NPIDOnPipeGuid"));
            Assert.Equal("NPID::Bilge::VALVE::Gate Valve", LayerOf(onPipe));
            Assert.Equal("1", onPipe.Attributes.GetUserString("NPIDComponentID"));
            Assert.Equal(new Point3d(50, 50, 0), valves[1].InsertionPoint);
            // Off every pipe, the valve is placed at the clicked point and gets "-" as its system.
            Assert.Equal("-", valves[1].Attributes.GetUserString("NPIDSystem"));

            // Placed on the second of two pipes on one layer, it takes that pipe's data, not the first's.
            DrawPipe("Bilge", "DN15", "Copper Nickel", "0,200", "100,200");
            var second = DrawPipe("Bilge", "DN15", "Copper Nickel", "0,300", "100,300");
            // Labelling both same-layer pipes first gives each its own NPIDPipeID. The valve's
            // NPIDOnPipe can then be matched against the second pipe specifically.
            Run("npidLabelPipes", "");
            Place("VALVE", "Ball Valve", "30,300");
            Assert.Equal(second.Attributes.GetUserString("NPIDPipeID"), Blocks("Ball Valve").Single().Attributes.GetUserString("NPIDOnPipe"));

            // On a pipe that runs downward the pump turns down with it: its triangle points along the pipe.
            DrawPipe("Bilge", "DN50", "Stainless Steel", "400,0", "500,-100");
            Place("EQUIPMENT", "Bilge Pump", "450,-50");
            // The second sub-object of the pump block is taken to be its triangle, and vertex 1 of
            // that polyline its tip.
            var tip = ((PolylineCurve)Blocks("Bilge Pump").Single().GetSubObjects()[1].Geometry).ToPolyline()[1];
            // The pipe runs from 400,0 to 500,-100, so its unit direction is (1,-1)/√2. Four units
            // from the insertion point 450,-50 along it gives the tip (450+2.83, -50-2.83).
            Assert.True(tip.DistanceTo(new Point3d(450 + 4 / Math.Sqrt(2), -50 - 4 / Math.Sqrt(2), 0)) < 1e-9);
        });

        [Fact]
        public void Job05_ChangingTheTypeKeepsTheData() => Job(() =>
        {
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            Place("VALVE", "Gate Valve", "40,0");

            // Picks the valve at 40,0 and ends the prompt, which opens the component form.
            // Choosing Ball Valve and clicking Change replaces the Gate Valve block.
            Run("npidChangeBlockType", "40,0", "");
            var form = Open<FormAddComponent>();
            Find<ListView>(form, "lvComponent").Items.Cast<ListViewItem>().Single(i => i.Text == "Ball Valve").Selected = true;
            Click(form, "Change");

            Assert.Empty(Blocks("Gate Valve"));
            var ball = Blocks("Ball Valve").Single();
            Assert.Equal(new Point3d(40, 0, 0), ball.InsertionPoint);
            Assert.Equal("DN50", ball.Attributes.GetUserString("NPIDDimension"));
            Assert.Equal("NPID::Bilge::VALVE::Ball Valve", LayerOf(ball));
            // The ids line up with other jobs: Gate Valve is component 1 and Ball Valve 2; DN50 is
            // dimension 4, as NPIDDimID shows in Job10; Bilge is system 1.
            Assert.Equal("2", ball.Attributes.GetUserString("NPIDComponentID"));
            Assert.Equal("4", ball.Attributes.GetUserString("NPIDDimensionID"));
            Assert.Equal("1", ball.Attributes.GetUserString("NPIDSysID"));
            // Every curve inside the new block is expected to carry display order 3.
            Assert.All(ball.GetSubObjects().Where(o => o.Geometry is Curve), o => Assert.Equal(3, o.Attributes.DisplayOrder));

            // On a pipe that runs downward the new component turns down with it: the pump's
            // triangle points along the pipe.
            DrawPipe("Bilge", "DN50", "Stainless Steel", "400,0", "500,-100");
            Place("VALVE", "Gate Valve", "450,-50");
            Run("npidChangeBlockType", "450,-50", "");
            form = Open<FormAddComponent>();
            Pick(Find<ComboBox>(form, "cbType"), "EQUIPMENT");
            Find<ListView>(form, "lvComponent").Items.Cast<ListViewItem>().Single(i => i.Text == "Bilge Pump").Selected = true;
            Click(form, "Change");
            var tip = ((PolylineCurve)Blocks("Bilge Pump").Single().GetSubObjects()[1].Geometry).ToPolyline()[1];
            Assert.True(tip.DistanceTo(new Point3d(450 + 4 / Math.Sqrt(2), -50 - 4 / Math.Sqrt(2), 0)) < 1e-9);

            // A valve off every pipe, and one whose pipe is gone with no curve left, are changed
            // where they stand.
            Doc = RhinoDoc.Create(null);
            var pipe = DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            Place("VALVE", "Gate Valve", "40,0", "200,200");
            // The valve at 40,0 still holds the deleted pipe's id. The change must cope with a
            // pipe id that finds no curve as well as with no pipe at all.
            Doc.Objects.Delete(pipe, true, true);
            foreach (var at in new[] { "40,0", "200,200" })
            {
                Run("npidChangeBlockType", at, "");
                form = Open<FormAddComponent>();
                Find<ListView>(form, "lvComponent").Items.Cast<ListViewItem>().Single(i => i.Text == "Ball Valve").Selected = true;
                Click(form, "Change");
            }
            // Both replacements stay at their old insertion points, and Blocks is expected to list
            // them in placement order.
            Assert.Equal(new[] { new Point3d(40, 0, 0), new Point3d(200, 200, 0) }, Blocks("Ball Valve").Select(b => b.InsertionPoint));
        });

        [Fact]
        public void Job06_SystemsAreAddedOnceToTheLibrary() => Job(() =>
        {
            Run("npidAddSystemToLibrary");
            var form = Open<FormAddSystemToLibrary>();
            Find<TextBox>(form, "tbName").Text = "Hydraulic";
            Find<TextBox>(form, "tbCode").Text = "H";
            // Each click below raises a message box, so an answer is queued before each one.
            // Answered counts the boxes, two here.
            AnswerMessageBox();
            Click(form, "Add");
            Find<TextBox>(form, "tbName").Text = "Bilge";
            AnswerMessageBox();
            // The same form is used again with the name changed to Bilge, a system the library
            // already has. It must be refused, leaving exactly one Bilge row.
            Click(form, "Add");

            using (var db = new pnidEntities())
            {
                // New library rows are expected with CompanyID 0.
                Assert.Equal(0, db.pidSystem.Single(r => r.Name == "Hydraulic").CompanyID);
                Assert.Equal(1, db.pidSystem.Count(r => r.Name == "Bilge"));
            }
            Assert.Equal(2, Answered);
        });

        [Fact]
        public void Job07_ProjectsAreCreated() => Job(() =>
        {
            Run("npidCreateProject");
            var form = Open<FormCreateProject>();
            Find<TextBox>(form, "tbName").Text = "Sea Breeze";
            AnswerMessageBox();
            Click(form, "Create");

            using (var db = new pnidEntities())
                Assert.Equal(0, db.pidProject.Single(r => r.Name == "Sea Breeze").CompanyID);
        });

        [Fact]
        public void Job08_TheSelectedProjectIsSaved() => Job(() =>
        {
            Run("npidSelectProject");
            var form = Open<FormSelectProject>();
            Pick(Find<ComboBox>(form, "cbProject"), "Demo Yacht");
            Click(form, "Select");

            // Reload rereads the persisted settings. The checks therefore prove the selection was
            // saved, not just set in memory.
            Properties.Settings.Default.Reload();
            Assert.Equal(1, Properties.Settings.Default.projectId);
            Assert.Equal("Demo Yacht", Properties.Settings.Default.projectName);
            Run("npidAddComponent");
            Assert.Equal("Demo Yacht", Find<Label>(Open<FormAddComponent>(), "lblProjectName").Text);
            // The component form opened afterwards shows the selected project's name and a scale
            // of "1".
            Assert.Equal("1", Find<ComboBox>(Open<FormAddComponent>(), "cbScale").Text);
        });

        [Fact]
        public void Job09_BrandsAreListedAddedAndDeleted() => Job(() =>
        {
            Run("npidSettings");
            var form = Open<FormSettings>();
            var list = Find<ListBox>(form, "lbBrands");
            // Reads each item's display text, so the checks compare names rather than item
            // objects.
            Func<string[]> names = () => list.Items.Cast<object>().Select(list.GetItemText).ToArray();
            Assert.Equal(new[] { "Alfa", "Bravo", "Charlie" }, names());

            Find<TextBox>(form, "tbBrand").Text = "Delta";
            // Adding a new name raises no message box, so no answer is queued for it.
            Click(form, "Add");
            Find<TextBox>(form, "tbBrand").Text = "Alfa";
            AnswerMessageBox();
            // Alfa already exists. The add is refused with one message box and the list keeps four
            // entries, with Delta last.
            Click(form, "Add");
            Assert.Equal(new[] { "Alfa", "Bravo", "Charlie", "Delta" }, names());
            Assert.Equal(1, Answered);

            // Index 3 is Delta, the entry added above. Deleting it must also remove its database
            // row.
            list.SelectedIndex = 3;
            Click(form, "Delete");
            Assert.Equal(new[] { "Alfa", "Bravo", "Charlie" }, names());
            using (var db = new pnidEntities())
                Assert.False(db.pidBrand.Any(r => r.Name == "Delta"));
        });

        [Fact]
        public void Job10_PipesAreDrawnAndRecorded() => Job(() =>
        {
            // With a project set, the pipe is recorded and labelled as soon as it is drawn.
            Properties.Settings.Default.projectId = 1;
            var pipe = DrawPipe("Bilge", "DN50", "Stainless Steel", "0,0", "50,0", "50,50");

            Assert.Equal(new Point3d(50, 50, 0), ((Curve)pipe.Geometry).PointAtEnd);
            // Layer names follow NPID::system::PIPE::size-materialcode. Stainless Steel gives SS
            // here, Copper Nickel gives CuNi in Job11, and PVC stays PVC.
            Assert.Equal("NPID::Bilge::PIPE::DN50-SS", LayerOf(pipe));
            Assert.Equal("DN50", pipe.Attributes.GetUserString("NPIDDimension"));
            Assert.Equal("4", pipe.Attributes.GetUserString("NPIDDimID"));
            Assert.Equal("1", pipe.Attributes.GetUserString("NPIDSystemID"));
            Assert.Equal("SS", pipe.Attributes.GetUserString("NPIDMaterialCode"));
            Assert.Equal("B", pipe.Attributes.GetUserString("NPIDSysCode"));
            // A pipe labelled while drawn reads "1-DN50", without the material code. Job12 shows
            // labelling afterwards giving "1-DN50-SS".
            Assert.Equal("1-DN50", pipe.Attributes.GetUserString("NPIDLabel"));
            using (var db = new pnidEntities())
                Assert.Equal(pipe.Attributes.GetUserString("NPIDPipeID"), db.pipeLine.Single(r => r.ProjectID == 1 && r.Label == "1-DN50").ID.ToString());

            Run("List");
            // Rhino's own List command has to report the pipe on its NPID layer.
            Assert.Contains("layer=NPID::Bilge::PIPE::DN50-SS", Output.ToString());
        });

        [Fact]
        public void Job11_ExistingCurvesBecomePipes() => Job(() =>
        {
            Run("Polyline", "0,0", "100,0", "100,25", "");
            var a = Doc.Objects.Last().Id;
            Run("Polyline", "0,50", "100,50", "");
            var b = Doc.Objects.Last().Id;
            // The point 50,0 lies on polyline a and 50,50 on polyline b. Each existing curve is
            // then turned into a pipe of the given system, size and material.
            WithSystem("npidDefineLine", "Fuel", "DN25", "PVC", "50,0", "");
            WithSystem("npidEditLine", "Fresh Water", "DN40", "Copper Nickel", "50,50", "");

            var defined = Doc.Objects.FindId(a);
            Assert.Equal("NPID::Fuel::PIPE::DN25-PVC", LayerOf(defined));
            Assert.Equal("true", defined.Attributes.GetUserString("isNPIDPipe"));
            Assert.Equal("Fuel", defined.Attributes.GetUserString("NPIDSystem"));
            var edited = Doc.Objects.FindId(b);
            // Editing b replaces whatever it had with Fresh Water, DN40 and Copper Nickel, giving
            // material code CuNi in the layer name.
            Assert.Equal("NPID::Fresh Water::PIPE::DN40-CuNi", LayerOf(edited));
            Assert.Equal("DN40", edited.Attributes.GetUserString("NPIDDimension"));
        });

        [Fact]
        public void Job12_PipesAreLabelled() => Job(() =>
        {
            // Drawn with no project selected, the pipe is not labelled yet.
            var pipe = DrawPipe("Bilge", "DN50", "Stainless Steel", "0,0", "100,0", "100,100");
            // The project is set only after drawing, so labelling happens in the command below.
            Properties.Settings.Default.projectId = 1;
            Run("npidLabelPipes", "Scale=x10", "");

            Assert.Equal("1-DN50-SS", pipe.Attributes.GetUserString("NPIDLabel"));
            using (var db = new pnidEntities())
                Assert.Equal(pipe.Attributes.GetUserString("NPIDPipeID"), db.pipeLine.Single(r => r.Label == "1-DN50-SS").ID.ToString());
            // The arrow's centre is expected within 0.01 of 100,50, the middle of the pipe's
            // second segment.
            var arrow = Blocks("FLOW").Single().Geometry.GetBoundingBox(true).Center;
            Assert.True(arrow.DistanceTo(new Point3d(100, 50, 0)) < 0.01);
            Assert.Contains("1-DN50-SS", Texts());

            // Past 9 each pipe takes the next number, not the one after "9" in text order; pipes
            // drawn with a project are labelled already and not again.
            for (var y = 20; y <= 200; y += 20) DrawPipe("Bilge", "DN50", "Stainless Steel", "0," + y, "50," + y);
            Run("Polyline", "0,300", "50,300", "");
            // Pipe twelve, defined from an existing curve, is also labelled at once, and the later
            // labelling run must not renumber it.
            WithSystem("npidDefineLine", "Bilge", "DN50", "Stainless Steel", "25,300", "");
            Run("npidLabelPipes", "");
            using (var db = new pnidEntities())
                Assert.Equal(Enumerable.Range(1, 12).Select(n => n.ToString()), db.pipeLine.OrderBy(r => r.ID).AsEnumerable().Select(r => r.Label.Split('-')[0]));

            // A pipe on a layer of no library system, or of a larger size that holds a smaller
            // one's name, is not taken for another.
            Run("Polyline", "0,400", "50,400", "");
            WithSystem("npidDefineLine", "Grey Water", "DN15", "PVC", "25,400", "");
            var greyPipe = Doc.Objects.Last();
            // DN150 is added to the library. Its name contains "DN15", the size of the Grey Water
            // pipe.
            using (var db = new pnidEntities()) { db.pidDimension.Add(new pidDimension { Name = "DN150" }); db.SaveChanges(); }
            Run("Polyline", "0,500", "50,500", "");
            WithSystem("npidDefineLine", "Fuel", "DN150", "PVC", "25,500", "");
            // Renaming the library system leaves the Grey Water pipe on a layer whose system is no
            // longer in the library.
            using (var db = new pnidEntities()) { db.pidSystem.Single(r => r.Name == "Grey Water").Name = "Black Water"; db.SaveChanges(); }
            Run("npidLabelPipes", "");
            using (var db = new pnidEntities())
                Assert.Equal("DN150", db.pidDimension.Find(db.pipeLine.Single(r => r.Label.EndsWith("-DN150-PVC")).DimensionID).Name);
            // The pipe whose system left the library stays unlabelled.
            Assert.Null(greyPipe.Attributes.GetUserString("NPIDLabel"));
        });

        [Fact]
        public void Job13_FlowArrowsCarryTheirText() => Job(() =>
        {
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            // Picks the pipe at 50,0 and then a second point. The arrow block and its text take
            // the pipe's system layers under SYMBOLS.
            Run("npidAddArrow", "50,0", "80,0");

            var arrow = Blocks("FLOW").Single();
            Assert.Equal("NPID::Bilge::SYMBOLS::FLOW", LayerOf(arrow));
            var text = Doc.Objects.OfType<TextObject>().Single();
            // With no text type given, the text is the pipe's size and material code.
            Assert.Equal("DN50-SS", text.TextGeometry.Text);
            Assert.Equal("NPID::Bilge::SYMBOLS::TEXT", LayerOf(text));

            // The PipeID text is the picked pipe's label, not that of another pipe on its layer.
            var second = DrawPipe("Bilge", "DN50", "Stainless Steel", "0,50", "100,50");
            Run("npidLabelPipes", "");
            // The PipeID option makes the text the picked pipe's label. The second pipe sits on
            // the same layer as the first, so a lookup by layer alone could return the wrong
            // label.
            Run("npidAddArrow", "TextType=PipeID", "50,50", "80,50");
            Assert.Equal(second.Attributes.GetUserString("NPIDLabel"), Doc.Objects.OfType<TextObject>().Last().TextGeometry.Text);
        });

        [Fact]
        public void Job14_CrossingsJumpAndTeesJoin() => Job(() =>
        {
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            DrawPipe("Fuel", "DN25", "PVC", "50,-50", "50,50");
            DrawPipe("Bilge", "DN50", "Stainless Steel", "20,0", "20,50");
            // The Fuel pipe crosses the first Bilge pipe at 50,0, giving a JUMP. The second Bilge
            // pipe starts on it at 20,0, giving a JOIN.
            Run("npidAddIntersectionBlocks", "");

            Assert.Equal(new Point3d(50, 0, 0), Blocks("JUMP").Single().InsertionPoint);
            Assert.Equal(new Point3d(20, 0, 0), Blocks("JOIN").Single().InsertionPoint);
        });

        [Fact]
        public void Job15_PipeLegendListsEverySystem() => Job(() =>
        {
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            DrawPipe("Fuel", "DN25", "PVC", "0,50", "100,50");
            var before = Doc.Objects.Count();
            Run("npidAddPipeLegend");

            // Only objects added by the legend command are examined, since they come after the
            // count taken before it.
            var table = Doc.Objects.Skip(before).ToArray();
            Assert.Equal(new[] { "LINE", "NAME", "Bilge", "Fuel" }, Texts());
            // Each system gets exactly one object on its own NPID::system layer.
            Assert.Single(table.Where(o => LayerOf(o) == "NPID::Bilge"));
            Assert.Single(table.Where(o => LayerOf(o) == "NPID::Fuel"));
            // Single() inside the lambda requires each new object to be in exactly one group, and
            // Distinct requires it to be the same group for all.
            Assert.Single(table.Select(o => o.Attributes.GetGroupList().Single()).Distinct());
        });

        [Fact]
        public void Job16_SymbolListShowsEachKindOnce() => Job(() =>
        {
            Place("VALVE", "Gate Valve", "0,0", "20,0");
            Place("EQUIPMENT", "Bilge Pump", "40,0");
            var before = Doc.Objects.Count();
            Run("npidAddSymbolList", "");

            var table = Doc.Objects.Skip(before).ToArray();
            // Two Gate Valves were placed, yet each kind appears once, in placement order.
            Assert.Equal(new[] { "SYMBOL", "NAME", "Gate Valve", "Bilge Pump" }, Texts());
            Assert.Equal(new[] { "Gate Valve", "Bilge Pump" }, table.OfType<InstanceObject>().Select(i => i.InstanceDefinition.Name));
            Assert.Single(table.Select(o => o.Attributes.GetGroupList().Single()).Distinct());
        });

        [Fact]
        public void Job17_PropertyDotsShowAndGo() => Job(() =>
        {
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            Place("VALVE", "Gate Valve", "30,0");
            Run("npidPropertyDots", "Property=Dimension", "");
            Assert.Equal("DN50", Doc.Objects.Select(o => o.Geometry).OfType<TextDot>().Single().Text);

            // Answering the command with Esc removes the dots again.
            Run("npidPropertyDots", "Esc");
            Assert.Empty(Doc.Objects.Select(o => o.Geometry).OfType<TextDot>());
        });

        [Fact]
        public void Job18_ComponentSizesAreChecked() => Job(() =>
        {
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            Place("VALVE", "Gate Valve", "30,0", "60,0");
            // With both valves matching the DN50 pipe, the command reports success in the command
            // output and raises no message box.
            Run("npidControlCompDims");
            Assert.Contains("All component dimensions are valid!", Output.ToString());

            var wrong = Blocks("Gate Valve")[1];
            wrong.Attributes.SetUserString("NPIDDimension", "DN25");
            AnswerMessageBox();
            Run("npidControlCompDims");
            // Only the valve whose size differs from its pipe is selected, and one message box is
            // raised.
            Assert.Equal(new[] { wrong.Id }, Doc.Objects.GetSelectedObjects(false, false).Select(o => o.Id));
            Assert.Equal(1, Answered);

            // Sizes are whole values: a 2" valve on a 1 1/2" pipe is wrong, and so is a 3/8" one
            // (DN10) on a DN100 pipe.
            DrawPipe("Bilge", "1 1/2\"", "Stainless Steel", "0,50", "100,50");
            DrawPipe("Bilge", "DN100", "Stainless Steel", "0,100", "100,100");
            Place("VALVE", "Gate Valve", "30,50", "30,100");
            var inch = Blocks("Gate Valve").Skip(2).ToArray();
            inch[0].Attributes.SetUserString("NPIDDimension", "2\"");
            inch[1].Attributes.SetUserString("NPIDDimension", "3/8\"");
            AnswerMessageBox();
            Run("npidControlCompDims");
            // Selection now holds the earlier wrong valve and both inch-sized ones, in that order.
            Assert.Equal(new[] { wrong.Id, inch[0].Id, inch[1].Id }, Doc.Objects.GetSelectedObjects(false, false).Select(o => o.Id));
        });

        [Fact]
        public void Job19_ComponentsAreCountedAndLabelled() => Job(() =>
        {
            Properties.Settings.Default.projectId = 1;
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            Place("VALVE", "Gate Valve", "20,0", "40,0");
            Place("VALVE", "Ball Valve", "60,0");
            Run("npidCountLabel", "");

            // Labels follow type prefix, a number, then a count per type. With a Ball Valve
            // present, Gate Valve takes 12 and Ball Valve 11; in Job20, where Gate Valve is alone,
            // it takes 11.
            Assert.Equal(new[] { "VB12-1", "VB12-2" }, Blocks("Gate Valve").Select(b => b.Attributes.GetUserString("NPIDlabel")));
            Assert.Equal("VB11-1", Blocks("Ball Valve")[0].Attributes.GetUserString("NPIDlabel"));
            Assert.Equal(new[] { "VB11-1", "VB12-1", "VB12-2" }, Texts().OrderBy(t => t));
            using (var db = new pnidEntities())
                Assert.Equal(3, db.projectComponent.Count(r => r.ProjectID == 1));

            // An existing BOM table is rebuilt with the new count.
            Run("npidCreateBOM");
            // TypeLine feeds an empty line and then 0,-100 to the running command before the
            // form's Add to Doc is clicked.
            foreach (var line in new[] { "", "0,-100" }) RhinoApp.TypeLine(line);
            AnswerMessageBox();
            Click(Open<FormCreateBOM>(), "Add to Doc");
            Place("VALVE", "Gate Valve", "80,0");
            // Counting again after a fourth Gate Valve must rebuild the existing BOM table.
            Run("npidCountLabel", "");

            Assert.Equal("VB12-3", Blocks("Gate Valve")[2].Attributes.GetUserString("NPIDlabel"));
            var qty = Doc.Objects.OfType<TextObject>().Where(t => t.Attributes.GetUserString("isNPIDTablePart") != null)
                .Single(t => t.TextGeometry.Text == "3");
            // The rebuilt quantity cell reads "3" and uses the row text height from settings.
            Assert.Equal(Properties.Settings.Default.createBOMRowTextHeight, qty.TextGeometry.TextHeight);

            // A component off every pipe is counted with the others.
            Place("EQUIPMENT", "Bilge Pump", "500,500");
            Run("npidCountLabel", "");
            // Every object carrying NPIDComponentID, including the off-pipe pump, must get a label
            // and a database row.
            var comps = WithString("NPIDComponentID");
            Assert.All(comps, c => Assert.NotNull(c.Attributes.GetUserString("NPIDlabel")));
            using (var db = new pnidEntities())
                Assert.Equal(comps.Length, db.projectComponent.Count(r => r.ProjectID == 1));
        });

        [Fact]
        public void Job20_BillOfMaterialsIsShownCopiedAndDrawn() => Job(() =>
        {
            Properties.Settings.Default.projectId = 1;
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            Place("VALVE", "Gate Valve", "20,0", "40,0");
            Run("npidCountLabel", "");
            // A label without its table ID is counted in its label's group.
            Blocks("Gate Valve")[1].Attributes.DeleteUserString("NPIDTableID");

            Run("npidCreateBOM");
            var form = Open<FormCreateBOM>();
            var row = Find<DataGridView>(form, "dgv").Rows[0];
            // The first grid row holds ID, description, quantity as an int and size.
            Assert.Equal(new object[] { "VB11", "Gate Valve", 2, "DN50" }, row.Cells.Cast<DataGridViewCell>().Take(4).Select(c => c.Value));
            AnswerMessageBox();
            Click(form, "Copy");
            Assert.Contains("VB11", Clipboard.GetText());

            foreach (var line in new[] { "", "0,-100" }) RhinoApp.TypeLine(line);
            AnswerMessageBox();
            Click(form, "Add to Doc");
            var texts = Doc.Objects.OfType<TextObject>().Where(t => t.Attributes.GetUserString("isNPIDTablePart") != null).Select(t => t.TextGeometry.Text).ToArray();
            // Nine header cells come first, then the first row's four values, for 13 texts.
            Assert.Equal(new[] { "ID", "DESCRIPTION", "QTY", "DIMENSION", "CONNECTION", "MATERIAL", "BRAND", "MODEL", "NOTES", "VB11", "Gate Valve", "2", "DN50" }, texts.Take(13));
            Assert.Equal(2, Answered);
        });

        [Fact]
        public void Job21_PropertiesAreMatched() => Job(() =>
        {
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            DrawPipe("Fuel", "DN50", "PVC", "0,50", "100,50");
            Place("VALVE", "Gate Valve", "30,0", "30,50");
            var source = Blocks("Gate Valve")[0];
            var target = Blocks("Gate Valve")[1];
            source.Attributes.SetUserString("NPIDBrand", "Alfa");
            source.Attributes.SetUserString("NPIDModel", "X1");

            // Source is the Bilge valve, target the Fuel valve. The System option turns system
            // matching off and saves matchPropSystem as "No".
            Run("npidMatchProperties", "30,0", "System", "30,50", "");

            Assert.Equal("Alfa", target.Attributes.GetUserString("NPIDBrand"));
            Assert.Equal("X1", target.Attributes.GetUserString("NPIDModel"));
            // Brand and model are copied, but the target keeps its own system, Fuel.
            Assert.Equal("Fuel", target.Attributes.GetUserString("NPIDSystem"));
            Properties.Settings.Default.Reload();
            Assert.Equal("No", Properties.Settings.Default.matchPropSystem);
        });

        [Fact]
        public void Job22_SameTypeIsSelected() => Job(() =>
        {
            Place("VALVE", "Gate Valve", "0,0", "20,0");
            Place("VALVE", "Ball Valve", "40,0");
            Run("npidSelectSameType", "0,0");

            Assert.Equal(Blocks("Gate Valve").Select(b => b.Id), Doc.Objects.GetSelectedObjects(false, false).Select(o => o.Id));
        });

        [Fact]
        public void Job23_LabelsAreSelected() => Job(() =>
        {
            Properties.Settings.Default.projectId = 1;
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            Place("VALVE", "Gate Valve", "20,0");
            Run("npidCountLabel", "");
            Run("npidSelLabels");

            var selected = Doc.Objects.GetSelectedObjects(false, false).Single();
            Assert.Equal("VB11-1", ((TextObject)selected).TextGeometry.Text);
        });

        [Fact]
        public void Job24_OwnComponentGeometryIsUpdated() => Job(() =>
        {
            Place("EQUIPMENT", "Tank", "10,10");
            Place("VALVE", "Gate Valve", "50,50");
            byte[] tank, gate;
            // Component 6 is the Tank and 1 the Gate Valve. Their stored bytes are kept to compare
            // after the update.
            using (var db = new pnidEntities()) { tank = db.Component.Find(6).Data; gate = db.Component.Find(1).Data; }

            AnswerMessageBox();
            Run("npidUpdateComponentGeometry", "10,10");
            AnswerMessageBox();
            Run("npidUpdateComponentGeometry", "50,50");

            using (var db = new pnidEntities())
            {
                // The stored data deserializes to geometry, attributes and a base point. Here the
                // base point is the tank's insertion point, 10,10.
                var stored = ((GeometryBase[], ObjectAttributes[], Point3d))csMethods.DeserializeFromBytes(db.Component.Find(6).Data);
                Assert.Equal(new Point3d(10, 10, 0), stored.Item3);
                Assert.NotEqual(tank, db.Component.Find(6).Data);
                // The Gate Valve row keeps its bytes, although the command was also run on a Gate
                // Valve.
                Assert.Equal(gate, db.Component.Find(1).Data);
            }
            Assert.Equal(2, Answered);

            // In a new document (as after a new start) the definition is made from the stored
            // geometry around its base point, so the tank's insertion point is where it is put,
            // by a change of type or placed, and an update there keeps it so.
            Doc = RhinoDoc.Create(null);
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            Place("VALVE", "Gate Valve", "40,0");
            Run("npidChangeBlockType", "40,0", "");
            var form = Open<FormAddComponent>();
            Pick(Find<ComboBox>(form, "cbType"), "EQUIPMENT");
            Find<ListView>(form, "lvComponent").Items.Cast<ListViewItem>().Single(i => i.Text == "Tank").Selected = true;
            Click(form, "Change");
            // The tank made from stored geometry in a fresh document sits exactly where the Gate
            // Valve was.
            Assert.Equal(new Point3d(40, 0, 0), Blocks("Tank").Single().InsertionPoint);
            AnswerMessageBox();
            Run("npidUpdateComponentGeometry", "40,0");
            Doc = RhinoDoc.Create(null);
            Place("EQUIPMENT", "Tank", "0,0");
            var placed = Blocks("Tank").Single();
            Assert.Equal(Point3d.Origin, placed.InsertionPoint);
            // After the update at 40,0, a tank placed at the origin in a new document has its
            // insertion point and bounding-box centre both at the origin.
            Assert.True(placed.Geometry.GetBoundingBox(true).Center.DistanceTo(Point3d.Origin) < 1e-9);
        });

        [Fact]
        public void Job25_CopiesLoseLabelsAndExplodingWarns() => Job(() =>
        {
            Properties.Settings.Default.projectId = 1;
            DrawPipe("Bilge", "DN50", "Stainless Steel", OnPipe);
            Place("VALVE", "Gate Valve", "20,0");
            Run("npidCountLabel", "");
            var valve = Blocks("Gate Valve")[0];

            var label = Doc.Objects.OfType<TextObject>().Single().TextGeometry.Plane.Origin;
            // Selects the valve at 20,1 and its label text, then copies both from 20,0 to 20,30.
            Run("Copy", "20,1", label.X + "," + label.Y, "", "20,0", "20,30");
            var copy = Blocks("Gate Valve")[1];
            Assert.Null(copy.Attributes.GetUserString("NPIDlabel"));
            Assert.Null(copy.Attributes.GetUserString("NPIDlabelID"));
            Assert.Equal("VB11-1", valve.Attributes.GetUserString("NPIDlabel"));
            // The copied label text belongs to the copy: after a count each valve has its own.
            Assert.Equal(copy.Id.ToString(), Doc.Objects.OfType<TextObject>().Last().Attributes.GetUserString("NPIDLabelFor"));
            Run("npidCountLabel", "");
            foreach (var v in new[] { valve, copy })
                Assert.Equal(v.Attributes.GetUserString("NPIDlabel"), Doc.Objects.OfType<TextObject>()
                    .Single(t => t.Attributes.GetUserString("NPIDLabelFor") == v.Id.ToString()).TextGeometry.Text);

            // A copied table part is no table part.
            FormCreateBOM.compInfos = CmdCreateBOM.countPIDComps(Doc);
            // Builds a BOM table directly at 0,-100 from the components counted in Doc.
            FormCreateBOM.AddBOMTableToDoc(0, -100, 10, 10, 4, 1, 3, 1);
            var parts = WithString("isNPIDTablePart").Length;
            Run("SelNone");
            Run("Copy", "0,-100", "", "0,0", "0,50");
            Assert.Equal(parts, WithString("isNPIDTablePart").Length);
            // Copying the table adds no table parts, and only one topmost line marker remains.
            Assert.Single(WithString("NPIDTableTopmostLine"));

            Run("SelNone");
            Run("npidSelectSameType", "20,0");
            AnswerMessageBox();
            Run("Explode");
            // Exploding a component block prints a warning in the output and raises one message
            // box.
            Assert.Contains("EXPLODED PID BLOCKS ARE NOT COUNTED FOR BOM TABLE!", Output.ToString());
            Assert.Equal(1, Answered);
        });
    }
}
