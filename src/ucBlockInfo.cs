/*
 * Shows and edits the NPID user strings of the block instances selected in the Rhino document. On
 * load and in updateData, the tagged selection goes into the shared filteredObjs list; loadCbs
 * binds each combo to database records or fixed lists, and selectByObjProps then shows each
 * property's common value, or "varies" when the objects disagree. The TextChanged event of each of
 * the nine value combos runs btnApply_Click, which writes the combo texts back to the objects in
 * filteredObjs. Any code that sets a combo's text must therefore call disableListeners first and
 * activateListeners afterwards. Choosing a component name narrows filteredObjs to one block
 * definition, and CompsReleased empties the panel when the selection goes away.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ObvaDex.Logic;
using Rhino.DocObjects;
using Rhino;
using ObvaDex.Logic.Handlers;
using Rhino.Geometry;

namespace ObvaDex
{
    [Guid("7371C8A9-1582-4E2D-BD8D-86C92D2C911F")]
    public partial class ucBlockInfo : UserControl
    {
        public ucBlockInfo()
        {
            // InitializeComponent also wires the handlers for the component name, brand,
            // certification and the two buttons. So cbCompNames_SelectedIndexChanged and
            // cbBrand_SelectedIndexChanged can also fire whenever code later rebinds or selects in
            // those combos.
            InitializeComponent();
        }

        /// <summary>
        /// Returns the Guid given in the class attribute, so the id stays the same from run to run.
        /// </summary>
        public static Guid PanelId
        {
            get { return typeof(ucBlockInfo).GUID; }
        }

        /// <summary>
        /// Block definition names that updateData binds to cbCompNames. updateData resets the array
        /// to empty right after binding it, so each set of names is shown once.
        /// </summary>
        internal static string[] compNames = new string[0];
        internal static string label = "-";
        internal static string type = "-";
        /// <summary>
        /// Holds the objects last reported by FormAddComponent, and CompsReleased resets it. In
        /// this class it only feeds compNames.
        /// </summary>
        internal static List<RhinoObject> selObjs = new List<RhinoObject>();
        /// <summary>
        /// The working set: every read in selectByObjProps and every write in btnApply_Click goes
        /// through it. Being static, it is shared by all instances of the panel. Load, updateData,
        /// cbCompNames_SelectedIndexChanged and CompsReleased replace it with a new list rather
        /// than editing it.
        /// </summary>
        internal static List<RhinoObject> filteredObjs = new List<RhinoObject>();
        /// <summary>
        /// Maps a pipe system name to its record ID for the NPIDSysID string. Entries are only ever
        /// added, and being static the map outlives each reload.
        /// </summary>
        internal static Dictionary<string, int> sysIDs = new Dictionary<string, int>();


        internal static int funcEntranceCounter = 0;

        internal double tempScaleRatio = 0;


        private void ucBlockInfo_Load(object sender, EventArgs e)
        {
            // GetSelectedObjects(false, false) leaves out lights and grips. Of the rest, only
            // objects that carry an NPIDComponentID user string count as components.
            filteredObjs = RhinoDoc.ActiveDoc.Objects.GetSelectedObjects(false, false).Where(r => r.Attributes.GetUserString("NPIDComponentID") != null).ToList();
            loadCbs();
        }
        private void loadCbs()
        {
            // Binding a DataSource changes a combo's text, so the TextChanged handlers come off
            // before any binding. selectByObjProps reattaches them in its finally block at the
            // end.
            disableListeners();
            // Removing a handler that is not attached does nothing, so these lines only matter if
            // a SelectedIndexChanged attachment of btnApply_Click exists.
            cbScale.SelectedIndexChanged -= btnApply_Click;
            cbSystem.SelectedIndexChanged -= btnApply_Click;
            cbDimension.SelectedIndexChanged -= btnApply_Click;
            cbMaterial.SelectedIndexChanged -= btnApply_Click;
            cbBrand.SelectedIndexChanged -= btnApply_Click;
            cbCert.SelectedIndexChanged -= btnApply_Click;
            cbConnType.SelectedIndexChanged -= btnApply_Click;
            cbModel.SelectedIndexChanged -= btnApply_Click;
            cbNotes.SelectedIndexChanged -= btnApply_Click;

            var pipeSystems = DataAccessLayer.repoPipeSystem.GetRecords();
            cbSystem.DataSource = pipeSystems;
            cbSystem.DisplayMember = "Name";
            cbSystem.ValueMember = "Code";
            // ContainsKey skips later records with the same name, so a duplicate name keeps the
            // first ID seen. btnApply_Click looks up NPIDSysID by the combo text through this map.
            foreach (var sys in pipeSystems)
                if (!sysIDs.ContainsKey(sys.Name))
                    sysIDs.Add(sys.Name, sys.ID);

            cbDimension.DataSource = DataAccessLayer.repoDimension.GetRecords();
            cbDimension.DisplayMember = "Name";
            cbDimension.ValueMember = "ID";

            #region comboCREATIONS
            using (var context = new pnidEntities())
            {
                // Opening the connection by hand keeps it open across the table reads below until
                // the context is disposed, instead of it being opened for each query.
                if (context.Database.Connection.State != System.Data.ConnectionState.Open)
                    context.Database.Connection.Open();//if connection closed open it


                cbMaterial.DataSource = context.pidMaterial.ToList();
                cbMaterial.DisplayMember = "Name";
                cbMaterial.ValueMember = "ID";

                cbConnType.DataSource = context.pidConnType.ToList();
                cbConnType.DisplayMember = "Name";
                cbConnType.ValueMember = "ID";

                // Binding cbBrand can raise SelectedIndexChanged, which
                // cbBrand_SelectedIndexChanged still handles. On the first load cbModel has no
                // DataSource yet, so that handler returns at once.
                cbBrand.DataSource = context.pidBrand.ToList();
                cbBrand.DisplayMember = "Name";
                cbBrand.ValueMember = "ID";

                // Scale choices are plain strings, and btnApply_Click passes the chosen text as it
                // is to csGeometryHandler.ApplyScale.
                cbScale.DataSource = new List<string>() { "1", "5", "10", "15", "20", "25", "30", "35", "40", "45", "50", "75" };

                cbCert.SelectedIndexChanged -= btnApply_Click;
                disableListeners();
                cbCert.DataSource = new List<string>() { "Certified", "Not Certified" };

                // Model and note choices come from the objects' own user strings, one entry per
                // object that has one. Two objects with model "A" therefore list "A" twice.
                cbModel.DataSource = filteredObjs.Where(r => r.Attributes.GetUserString("NPIDModel") != null).Select(r => r.Attributes.GetUserString("NPIDModel")).ToList();
                cbNotes.DataSource = filteredObjs.Where(r => r.Attributes.GetUserString("NPIDNote") != null).Select(r => r.Attributes.GetUserString("NPIDNote")).ToList();
            }

            #endregion
            


            // Any failure while reading the objects' values is swallowed, leaving the combos as
            // binding set them; the finally in selectByObjProps still reattaches the listeners.
            try
            {
                selectByObjProps();
            }
            catch { }

        }
        /// <summary>
        /// This runs when the selection is released. It forgets the released objects, and unbinds
        /// and empties every combo while its handlers are detached, so clearing them applies
        /// nothing to any object.
        /// </summary>
        internal void CompsReleased()
        {
            selObjs = new List<RhinoObject>();
            filteredObjs = new List<RhinoObject>();
            // The component-name handler comes off while that combo is emptied, so clearing it
            // does not refilter filteredObjs; it is reattached once every combo is empty.
            cbCompNames.SelectedIndexChanged -= cbCompNames_SelectedIndexChanged;
            lblID.Text = "-";
            #region nullifyCBs
            cbCompNames.Text = "";
            // DataSource is cleared before Items.Clear, because WinForms refuses to edit Items
            // while a DataSource is set.
            cbCompNames.DataSource = null;
            cbCompNames.Items.Clear();

            #region others
            disableListeners();

            cbScale.Text = "";
            cbScale.DataSource = null;
            cbScale.Items.Clear();

            cbSystem.Text = "";
            cbSystem.DataSource = null;
            cbSystem.Items.Clear();

            cbDimension.Text = "";
            cbDimension.DataSource = null;
            cbDimension.Items.Clear();

            cbMaterial.Text = "";
            cbMaterial.DataSource = null;
            cbMaterial.Items.Clear();

            cbConnType.Text = "";
            cbConnType.DataSource = null;
            cbConnType.Items.Clear();

            cbBrand.Text = "";
            cbBrand.DataSource = null;
            cbBrand.Items.Clear();

            cbCert.Text = "";
            cbCert.DataSource = null;
            cbCert.Items.Clear();

            cbModel.Text = "";
            cbModel.DataSource = null;
            cbModel.Items.Clear();

            cbNotes.Text = "";
            cbNotes.DataSource = null;
            cbNotes.Items.Clear();
            #endregion
            #endregion

            cbCompNames.SelectedIndexChanged += cbCompNames_SelectedIndexChanged;

            activateListeners();
        }

        /// <summary>
        /// Fills the combos from filteredObjs with the listeners off, so none of these text changes
        /// is written back. For each field: "varies" when the objects disagree, and a fallback when
        /// no object has the key ("1" for scale, "-" otherwise). Otherwise the matching list item
        /// is selected; for system, dimension, material, brand and connection type, a value missing
        /// from the list is shown as free text.
        /// </summary>
        private void selectByObjProps()
        {
            disableListeners();
            try
            {
                // label
                var lab = getLabelOfObjs("NPIDlabel");
                // getLabelOfObjs gives "-" for an empty set and null when no object has a label;
                // both show as "-".
                if (lab == null)
                    lblID.Text = "-";
                else
                    lblID.Text = lab;

                // scale
                var scale = getUserStringValOfObjs("NPIDScale");
                // system
                var system = getUserStringValOfObjs("NPIDSystem");
                // dimension
                var dim = getUserStringValOfObjs("NPIDDimension");
                // material
                var mat = getUserStringValOfObjs("NPIDMaterial");
                // brand
                var brand = getUserStringValOfObjs("NPIDBrand");
                // cert
                var cert = getUserStringValOfObjs("NPIDCertified");
                // conn type
                var connType = getUserStringValOfObjs("NPIDConnType");
                // model
                var model = getUserStringValOfObjs("NPIDModel");
                // note
                var note = getUserStringValOfObjs("NPIDNote");

                if (scale != "varies")
                {
                    // Objects with no NPIDScale are shown at scale "1"; with the listeners off,
                    // this does not write "1" to them.
                    if (scale == null)
                    {
                        cbScale.Text = "1";
                    }
                    else
                    {
                        cbScale.Text = scale;
                    }
                }
                else
                    cbScale.Text = "varies";

                bool exists = false;
                if (system != "varies")
                {
                    if (system == null)
                    {
                        cbSystem.Text = "-";
                    }
                    else
                    {
                        // Items are the pidSystem records bound in loadCbs, and the match is by
                        // exact, case-sensitive name.
                        for (int i = 0; i < cbSystem.Items.Count; i++)
                            if ((cbSystem.Items[i] as pidSystem).Name == system)
                            {
                                exists = true;
                                cbSystem.SelectedIndex = i;
                                break;
                            }
                        // A stored name that is no longer in the table stays visible as typed text
                        // instead of being lost.
                        if (!exists)
                            cbSystem.Text = system;
                    }


                }
                else cbSystem.Text = "varies";

                exists = false;
                if (dim != "varies")
                {
                    if (dim == null)
                        cbDimension.Text = "-";
                    else
                    {
                        for (int i = 0; i < cbDimension.Items.Count; i++)
                            if ((cbDimension.Items[i] as pidDimension).Name == dim)
                            {
                                exists = true;
                                cbDimension.SelectedIndex = i;
                                break;
                            }
                        if (!exists)
                            cbDimension.Text = dim;
                    }

                }
                else cbDimension.Text = "varies";

                exists = false;
                if (mat != "varies")
                {
                    if (mat == null)
                        cbMaterial.Text = "-";
                    else
                    {
                        for (int i = 0; i < cbMaterial.Items.Count; i++)
                            if ((cbMaterial.Items[i] as pidMaterial).Name == mat)
                            {
                                exists = true;
                                cbMaterial.SelectedIndex = i;
                                break;
                            }
                        if (!exists)
                            cbMaterial.Text = mat;
                    }

                }
                else cbMaterial.Text = "varies";

                exists = false;
                if (brand != "varies")
                {
                    if (brand == null)
                        cbBrand.Text = "-";
                    else
                    {
                        for (int i = 0; i < cbBrand.Items.Count; i++)
                            if ((cbBrand.Items[i] as pidBrand).Name == brand)
                            {
                                exists = true;
                                cbBrand.SelectedIndex = i;
                                break;
                            }
                        if (!exists)
                            cbBrand.Text = brand;
                    }

                }
                else cbBrand.Text = "varies";

                // Certification, model and note have no free-text fallback: an unmatched value
                // leaves the combo on whatever item is current.
                if (cert != "varies")
                {
                    if (cert == null)
                        cbCert.Text = "-";
                    else
                    {
                        for (int i = 0; i < cbCert.Items.Count; i++)
                            if ((cbCert.Items[i] as string) == cert)
                            {
                                cbCert.SelectedIndex = i;
                                break;
                            }
                    }
                }
                else cbCert.Text = "varies";

                exists = false;
                if (connType != "varies")
                {
                    if (connType == null)
                        cbConnType.Text = "-";
                    else
                    {
                        for (int i = 0; i < cbConnType.Items.Count; i++)
                            if ((cbConnType.Items[i] as pidConnType).Name == connType)
                            {
                                exists = true;
                                cbConnType.SelectedIndex = i;
                                break;
                            }
                        if (!exists)
                            cbConnType.Text = connType;
                    }
                }
                else cbConnType.Text = "varies";

                // When a brand was selected above, cbBrand_SelectedIndexChanged may already have
                // appended that brand's cached models to this list before the model is matched.
                if (model != "varies")
                {
                    if (model == null)
                        cbModel.Text = "-";
                    else
                    {
                        for (int i = 0; i < cbModel.Items.Count; i++)
                            if ((cbModel.Items[i] as string) == model)
                            {
                                cbModel.SelectedIndex = i;
                                break;
                            }
                    }

                }
                else cbModel.Text = "varies";

                if (note != "varies")
                {
                    if (note == null)
                        cbNotes.Text = "-";
                    else
                    {
                        for (int i = 0; i < cbNotes.Items.Count; i++)
                            if ((cbNotes.Items[i] as string) == note)
                            {
                                cbNotes.SelectedIndex = i;
                                break;
                            }
                    }

                }
                else cbNotes.Text = "varies";

            }
            finally
            {
                activateListeners();
            }
        }
        /// <summary>
        /// Works like getUserStringValOfObjs, but when labels differ it tries a shared prefix: the
        /// part before the first "-" of the first label that differs from the first object's. If
        /// every object's label contains that prefix, the prefix is returned. Example: "PV-01" and
        /// "PV-02" give "PV"; "PV-01" and "HV-02" give "varies", because "PV-01" lacks "HV".
        /// Contains matches anywhere in the label, so "XPV-3" also counts for "PV".
        /// </summary>
        private string getLabelOfObjs(string key)
        {
            if (filteredObjs.Count == 0)
                return "-";

            string code = filteredObjs[0].Attributes.GetUserString(key);

            // The loop returns at the first label that differs from the first one and never looks
            // further for another prefix.
            foreach (var sel in filteredObjs)
            {
                string compCode = sel.Attributes.GetUserString(key);

                if (compCode != code)
                {
                    if (compCode != null)
                    {
                        string compCodePrefix = compCode.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries)[0];
                        int numberOfObjs = filteredObjs.Where(r => r.Attributes.GetUserString(key) != null).Where(r => r.Attributes.GetUserString(key).Contains(compCodePrefix)).Count();
                        if (numberOfObjs == filteredObjs.Count)
                        {
                            return compCodePrefix;
                        }
                    }

                    return "varies";
                }

            }
            return code;

        }
        /// <summary>
        /// Detaches btnApply_Click from the nine TextChanged events. Each removal takes off one
        /// attachment and does nothing when none is present, so calling this twice is harmless.
        /// </summary>
        private void disableListeners()
        {
            cbScale.TextChanged -= btnApply_Click;
            cbSystem.TextChanged -= btnApply_Click;
            cbDimension.TextChanged -= btnApply_Click;
            cbMaterial.TextChanged -= btnApply_Click;
            cbBrand.TextChanged -= btnApply_Click;
            cbCert.TextChanged -= btnApply_Click;
            cbConnType.TextChanged -= btnApply_Click;
            cbModel.TextChanged -= btnApply_Click;
            cbNotes.TextChanged -= btnApply_Click;
        }
        private void activateListeners()
        {
            // Each handler is attached once, even when an inner call has attached it already.
            disableListeners();
            cbScale.TextChanged += btnApply_Click;

            cbSystem.TextChanged += btnApply_Click;

            cbDimension.TextChanged += btnApply_Click;

            cbMaterial.TextChanged += btnApply_Click;

            cbBrand.TextChanged += btnApply_Click;

            cbCert.TextChanged += btnApply_Click;

            cbConnType.TextChanged += btnApply_Click;

            cbModel.TextChanged += btnApply_Click;

            cbNotes.TextChanged += btnApply_Click;
        }


        /// <summary>
        /// Returns the value for key when every object in filteredObjs shares it, "varies" when any
        /// two differ, and null for an empty set. A missing key counts as the value null: "PVC"
        /// with a missing key gives "varies", and all missing gives null. A stored literal "varies"
        /// cannot be told apart from a mix.
        /// </summary>
        private string getUserStringValOfObjs(string key)
        {
            if (filteredObjs.Count == 0)
                return null;

            string code = filteredObjs[0].Attributes.GetUserString(key);

            foreach (var sel in filteredObjs)
            {
                string compCode = sel.Attributes.GetUserString(key);

                if (compCode != code)
                {
                    return "varies";
                }
            }

            return code;
        }

        /// <summary>
        /// Refreshes the panel for the current document selection. cbCompNames is rebound to
        /// compNames with its handler detached, so binding does not narrow filteredObjs. More than
        /// one name shows "Varies", which cbCompNames_SelectedIndexChanged treats as all tagged
        /// objects. compNames is then emptied, and loadCbs rebuilds the value combos.
        /// </summary>
        internal void updateData()
        {
            filteredObjs = RhinoDoc.ActiveDoc.Objects.GetSelectedObjects(false, false).Where(r => r.Attributes.GetUserString("NPIDComponentID") != null).ToList();


            cbCompNames.SelectedIndexChanged -= cbCompNames_SelectedIndexChanged;
            cbCompNames.DataSource = compNames;
            if (compNames.Count() > 1)
            {
                cbCompNames.Text = "Varies";
            }
            cbCompNames.SelectedIndexChanged += cbCompNames_SelectedIndexChanged;

            compNames = new string[0];
            loadCbs();
        }

        /// <summary>
        /// Narrows filteredObjs to the selected tagged instances whose block definition name equals
        /// the combo text, then shows their values. The cast to InstanceObject expects every tagged
        /// object to be a block instance. selectByObjProps already reattaches the listeners in its
        /// finally block, and the last call does so again.
        /// </summary>
        private void cbCompNames_SelectedIndexChanged(object sender, EventArgs e)
        {
            disableListeners();

            filteredObjs = RhinoDoc.ActiveDoc.Objects
                .GetSelectedObjects(false, false)
                .Where(r => r.Attributes.GetUserString("NPIDComponentID") != null)
                .ToList()
                .Where(r => (r as InstanceObject).InstanceDefinition.Name == cbCompNames.Text)
                .ToList();

            // For "Varies", the name filter above is dropped and every tagged selected object is
            // used.
            if (cbCompNames.Text == "Varies")
                filteredObjs = RhinoDoc.ActiveDoc.Objects.GetSelectedObjects(false, false).Where(r => r.Attributes.GetUserString("NPIDComponentID") != null).ToList();

            selectByObjProps();

            activateListeners();
        }

        /// <summary>
        /// Writes each combo value that is not "varies" to every object in filteredObjs, so a field
        /// the objects disagree on keeps each object's own value. It runs on each TextChanged of
        /// the nine combos, so typing writes every partial text as it goes. btnBringCache_Click
        /// also calls it once directly.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            // The document's select, deselect and add handlers come off while objects are
            // committed and scaled, so csEventHandler does not handle those changes. They are
            // reattached after the loop.
            RhinoDoc.SelectObjects -= csEventHandler.onSelectObjects;
            RhinoDoc.DeselectAllObjects -= csEventHandler.onDeselectAllObjects;
            // The combo listeners come off as well, so nothing set below re-enters this method.
            disableListeners();
            RhinoDoc.AddRhinoObject -= csEventHandler.onAddObjects;
            try
            {
                foreach (var obj in filteredObjs)
                {
                    if (cbSystem.Text != "varies")
                    {
                        obj.Attributes.SetUserString("NPIDSystem", cbSystem.Text);
                        // These IDs are taken from the bound record. A typed name not in the list,
                        // or the "-" of no system, has no SelectedValue. System, dimension,
                        // material and connection type swallow that failure and keep only the
                        // name; brand stores "0".
                        try
                        {
                            obj.Attributes.SetUserString("NPIDSysCode", cbSystem.SelectedValue.ToString());
                            obj.Attributes.SetUserString("NPIDSysID", sysIDs[cbSystem.Text].ToString());
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (cbDimension.Text != "varies")
                    {
                        obj.Attributes.SetUserString("NPIDDimension", cbDimension.Text);
                        try
                        {
                            obj.Attributes.SetUserString("NPIDDimensionID", cbDimension.SelectedValue.ToString());
                        }
                        catch (Exception)
                        {
                        }
                    }

                    if (cbMaterial.Text != "varies")
                    {
                        obj.Attributes.SetUserString("NPIDMaterial", cbMaterial.Text);
                        try
                        {
                            obj.Attributes.SetUserString("NPIDMaterialID", cbMaterial.SelectedValue.ToString());
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (cbConnType.Text != "varies")
                    {
                        obj.Attributes.SetUserString("NPIDConnType", cbConnType.Text);
                        try
                        {
                            obj.Attributes.SetUserString("NPIDConnTypeID", cbConnType.SelectedValue.ToString());
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (cbBrand.Text != "varies")
                    {
                        obj.Attributes.SetUserString("NPIDBrand", cbBrand.Text);
                        if (cbBrand.SelectedValue == null)
                            obj.Attributes.SetUserString("NPIDBrandID", "0");
                        else
                            obj.Attributes.SetUserString("NPIDBrandID", cbBrand.SelectedValue.ToString());
                    }
                    if (cbCert.Text != "varies")
                        obj.Attributes.SetUserString("NPIDCertified", cbCert.Text);
                    if (cbModel.Text != "varies")
                        obj.Attributes.SetUserString("NPIDModel", cbModel.Text);
                    if (cbNotes.Text != "varies")
                        obj.Attributes.SetUserString("NPIDNote", cbNotes.Text);

                    // Attributes are committed before scaling, so the new user strings are in the
                    // document before ApplyScale runs.
                    obj.CommitChanges();
                    // scale
                    if (cbScale.Text != "varies")
                    {
                        csGeometryHandler.ApplyScale(obj, cbScale.Text);
                    }

                }
            }
            catch (Exception)
            {
                // One failure stops the loop. Objects handled before it keep their changes, later
                // ones are skipped, and a single message is logged.
                csLogger.log("Error occured while setting features for the block!");
            }
            RhinoDoc.AddRhinoObject += csEventHandler.onAddObjects;
            RhinoDoc.DeselectAllObjects += csEventHandler.onDeselectAllObjects;
            RhinoDoc.SelectObjects += csEventHandler.onSelectObjects;
            activateListeners();
        }

        /// <summary>
        /// Opens FormAddComponent modally on filteredObjs; after it closes, the objects it reports
        /// in FormAddComponent.changedObjs supply the definition names. Example: two "Valve"
        /// instances and one "Pump" give compNames {"Valve", "Pump"}, which updateData shows as
        /// "Varies".
        /// </summary>
        private void btnChangeBlockTypes_Click(object sender, EventArgs e)
        {
            FormAddComponent frm = new FormAddComponent(true, filteredObjs);
            frm.BringToFront();
            frm.ShowDialog();
            frm.Dispose();
            selObjs = FormAddComponent.changedObjs;
            compNames = selObjs.Select(r => (r as InstanceObject).InstanceDefinition.Name).Distinct().ToArray();
            updateData();
        }

        /// <summary>
        /// Fills connection type, material and notes from a cached projectComponent row, then
        /// applies them to all filtered objects. The guards require one component type, one brand
        /// and one model across the selection, judged by the combo texts. That lets the first
        /// object stand for all of them in the query.
        /// </summary>
        private void btnBringCache_Click(object sender, EventArgs e)
        {
            if (filteredObjs.Count == 0)
            {
                csLogger.log("Please select PID component!");
                return;
            }
            if (cbCompNames.Text == "Varies")
            {
                csLogger.log("Selected component types should be same!");
                return;
            }
            if (cbBrand.Text == "varies")
            {
                csLogger.log("Brands of selected components should be same!");
                return;
            }
            else if (cbModel.Text == "varies")
            {
                csLogger.log("Models of selected components should be same!");
                return;
            }

            using (var context = new pnidEntities())
            {
                 // A missing NPIDComponentID converts to 0 with Convert.ToInt32. The brand is
                 // matched by name through the pidBrand navigation.
                 int compID = Convert.ToInt32(filteredObjs[0].Attributes.GetUserString("NPIDComponentID"));
                 string brand = filteredObjs[0].Attributes.GetUserString("NPIDBrand");
                 string model = filteredObjs[0].Attributes.GetUserString("NPIDModel");
                // When several rows match, the one with the highest ID is used.
                var projComp = context.projectComponent
                   .Where(r => r.ComponentID == compID & r.pidBrand.Name == brand & r.Model == model)
                   .OrderByDescending(r => r.ID).FirstOrDefault();

                if (projComp == null)
                    {
                        csLogger.log("Cache doesn't have information about selected combination!");
                        return;
                    }

                disableListeners();

                // Items are matched by ID; if no item has the cached ID, the combo keeps its
                // current choice.
                for (int i = 0; i < cbConnType.Items.Count; i++)
                    if ((cbConnType.Items[i] as pidConnType).ID == projComp.ConnTypeID)
                    {
                        cbConnType.SelectedIndex = i;
                        break;
                    }
                for (int i = 0; i < cbMaterial.Items.Count; i++)
                    if ((cbMaterial.Items[i] as pidMaterial).ID == projComp.MaterialID)
                    {
                        cbMaterial.SelectedIndex = i;
                        break;
                    }

                // Notes not in the list still show, as typed text.
                cbNotes.Text = projComp.Notes;

                activateListeners();

                // The texts above changed while the listeners were off, so this single call writes
                // all the cached values to every filtered object at once.
                btnApply_Click(null, null);
            }
        }

        /// <summary>
        /// Appends to the model choices the distinct models stored in projectComponent for the
        /// chosen brand and for the component named in cbCompNames. The new names are added to the
        /// list already bound, and then a new copy of that list is bound. Any exception, such as a
        /// SelectedValue that is not a number, returns without changing anything.
        /// </summary>
        private void cbBrand_SelectedIndexChanged(object sender, EventArgs e)
        {
            using (var context = new pnidEntities())
            {
                int brandId = -1;
                try
                {
                     brandId = Convert.ToInt32(cbBrand.SelectedValue);

                    // When loadCbs binds cbBrand after a reload, cbModel still holds its previous
                    // list, so that list is appended to here and then replaced when loadCbs binds
                    // the model list.
                    if (cbModel.DataSource == null)
                        return;

                    var items = cbModel.DataSource as List<string>;

                    items.AddRange(context.projectComponent
                       .Where(r => r.BrandID == brandId & r.Component.Name == cbCompNames.Text)
                       .Select(r => r.Model)
                       .Distinct()
                       .ToList());

                    cbModel.DataSource = items.ToList();
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Marks every key press as handled, so typing never reaches the certification text. It
        /// changes only when an item is picked or when code sets it.
        /// </summary>
        private void cbCert_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }
    }
}
