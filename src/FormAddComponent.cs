/*
 * A WinForms dialog that lists database components by type and search text, then either places the
 * chosen one as block instances at points picked in the active Rhino document or, in change mode,
 * replaces a given set of objects with it. On load it fills the type combo, restores the last type
 * and scale from settings (in change mode, the first selected object's type), and loads that type
 * into a per-type cache that the list view draws from. Add keeps placing instances until the point
 * prompt returns anything but a point. Change deletes each selected object and inserts the new
 * block at its pipe point, carrying its stored attributes over.
 */
#region using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaDex.Logic.Objects;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry; 
using Rhino.Input.Custom;
#endregion

namespace ObvaDex
{
	public class FormAddComponent : Form
	{
		#region Datas
		private Label label1;
		private ComboBox cbType;
		private ListView lvComponent;
		private ColumnHeader colName;
		private ColumnHeader colID;
		private Button btnAdd;
		private ComboBox cbScale;
		private Label lblScale;
		private Label label2;
		private TextBox tbSearch;
		private Label lblProjectName;
		private PictureBox pictureBox1;

		/// <summary>
		/// Set only in the constructor; it selects between placing new instances and replacing
		/// selObjs in both Load and the button handler.
		/// </summary>
		private bool fromChangeType = false;
		/// <summary>
		/// Load reads the first element in change mode, so that mode needs at least one object; in
		/// add mode the list stays empty.
		/// </summary>
		private List<RhinoObject> selObjs = new List<RhinoObject>();
		/// <summary>
		/// Keyed by the type text, each entry holds the ID and name of that type's rows whose
		/// showTo is 1 or the configured company ID; Load resets it, so each type is queried at
		/// most once per showing.
		/// </summary>
		private Dictionary<string, List<csComponent>> dbCache = new Dictionary<string, List<csComponent>>();
		private IContainer components = null;
		#endregion

		#region Constructor
		/// <summary>
		/// In change mode the scale controls are hidden and the button relabelled, but the scale
		/// check in the button handler still reads cbScale.
		/// </summary>
		public FormAddComponent(bool _fromChangeType = false, List<RhinoObject> _selObjs = null)
		{
			InitializeComponent();

			Icon = Properties.Resources.ico_PID;

			fromChangeType = _fromChangeType;

			if (fromChangeType)
			{
				selObjs = _selObjs;

				lblScale.Visible = false;
				cbScale.Visible = false;
				btnAdd.Text = "Change";
			}
		}
		#endregion

		#region Main Method
		private void FormAddComponent_Load(object sender, EventArgs e)
		{
			dbCache = new Dictionary<string, List<csComponent>>();

			lblProjectName.Text = Properties.Settings.Default.projectName;

			// Setting DataSource and SelectedIndex can raise SelectedIndexChanged; detaching the
			// handler keeps intermediate selections from querying and filling the list, and the
			// direct call below loads once for the final type.
			cbType.SelectedIndexChanged -= cbType_SelectedIndexChanged;
			using (pnidEntities ctx = new pnidEntities())
			{

				// The type list is the distinct Type values of rows with showTo 1 or the company
				// ID.
				cbType.DataSource = ctx.Component.Where(r => new int[] { 1,csAppConfig.CompanyID }.Contains(r.showTo)).Select(r => r.Type).Distinct().ToList();
			}

			if (fromChangeType)
			{
				// If no item equals the stored type, the combo keeps whatever selection binding
				// gave it.
				var curType = selObjs[0].Attributes.GetUserString("NPIDType");
				for (int i = 0; i < cbType.Items.Count; i++)
				{
					if (cbType.Items[i] as string == curType)
					{
						cbType.SelectedIndex = i;
						break;
					}
				}
			}
			else
			{
				for (int i = 0; i < cbType.Items.Count; i++)
				{
					if (cbType.Items[i] as string == Properties.Settings.Default.addCompFormType)
					{
						cbType.SelectedIndex = i;
						break;
					}
				}
			}
			cbType.SelectedIndexChanged += cbType_SelectedIndexChanged;
			cbType_SelectedIndexChanged(null, null);

			// A saved scale not among the preset items selects nothing here, leaving the box blank
			// for the check in the button handler.
			for (int i = 0; i < cbScale.Items.Count; i++)
			{
				if (cbScale.Items[i] as string == Properties.Settings.Default.addCompFormScale)
				{
					cbScale.SelectedIndex = i;
					break;
				}
			}
		}

		/// <summary>
		/// The search box is cleared with its handler detached, so the cleared text does not
		/// trigger a second, filtered load before the full list is shown.
		/// </summary>
		private void cbType_SelectedIndexChanged(object sender, EventArgs e)
		{
			tbSearch.TextChanged -= tbSearch_TextChanged;
			tbSearch.Text = "";
			tbSearch.TextChanged += tbSearch_TextChanged;
			updateCache();
			loadComponents();
		}
		
		void updateCache()
		{
			if (dbCache.ContainsKey(cbType.Text))
				return;

			using (pnidEntities ctx = new pnidEntities())
			{
				var components = ctx.Component.Where(r => new int[] { 1,csAppConfig.CompanyID }.Contains(r.showTo) & r.Type == cbType.Text).Select(r => new csComponent()
				{
					ID = r.ID,
					Name = r.Name
				}).ToList();

				dbCache.Add(cbType.Text, components);
			}
		}

		/// <summary>
		/// Matching is a case-insensitive substring test, e.g. filter "VAL" keeps "Ball valve";
		/// rows are sorted by name, and the ID goes in the zero-width second column that the button
		/// handlers read back.
		/// </summary>
		void loadComponents(string filter = null)
		{
			lvComponent.Items.Clear();
			List<csComponent> Components;
			if (string.IsNullOrWhiteSpace(filter))
				Components = dbCache[cbType.Text];
			else
				Components = dbCache[cbType.Text].Where(r => r.Name.ToLower().Contains(filter.ToLower())).ToList();

			foreach (var comp in Components.OrderBy(r => r.Name))
			{
				lvComponent.Items.Add(new ListViewItem(new string[] { comp.Name, comp.ID + "" }));
			}
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			if (lvComponent.SelectedItems.Count == 0)
			{
				csLogger.msgBox("Please select component!");
				return;
			}

			// This check also runs in change mode, where the scale box is hidden. There it passes
			// only if the box still holds text restored from settings. A typed scale must be a
			// number.
			if (String.IsNullOrWhiteSpace(cbScale.Text) || !double.TryParse(cbScale.Text, out _))
			{
				csLogger.msgBox("Please select a scale!");
				return;
			}

			if (fromChangeType)
			{
				fromChangeType_Change_Click();
				this.Close();
				return;
			}
			// Type and scale are remembered only in add mode, which is where Load restores them.
			Properties.Settings.Default.addCompFormType = cbType.Text;
			Properties.Settings.Default.addCompFormScale = cbScale.Text;
			Properties.Settings.Default.Save();

			RhinoDoc doc = RhinoDoc.ActiveDoc;
			using (pnidEntities ctx = new pnidEntities())
			{
				try
				{
					SendToBack();
					// Each picked point places one instance; any other result, such as cancelling,
					// ends the loop and the form closes.
					while (true)
					{
						GetPoint gp = new GetPoint();
						gp.SetCommandPrompt("Insert Point");
						gp.AcceptNothing(false);
						var rc = gp.Get();
						if (rc == Rhino.Input.GetResult.Point)
						{
							Point3d pt = gp.Point();

							// The component is read again for each point; its Data deserializes to
							// a geometry array, a parallel attribute array and the base point.
							var ID = Convert.ToInt32(lvComponent.SelectedItems[0].SubItems[1].Text);
							var comp = ctx.Component.Where(r => r.ID == ID).FirstOrDefault();
							var geoAttrs = csMethods.DeserializeFromBytes(comp.Data) as (GeometryBase[], ObjectAttributes[], Point3d)?;

							FixHatches(ref geoAttrs);

							for (var i = 0; i < geoAttrs.Value.Item1.Count(); i++)
							{
								if (geoAttrs.Value.Item1[i] is Curve)
									geoAttrs.Value.Item2[i].DisplayOrder = 3;
							}

                            // Add returns -1 when it fails, as when a definition with that name
                            // already exists; the existing definition is then used, without the
                            // geometry just read.
                            var blockIndex = doc.InstanceDefinitions.Add(comp.Name, "", geoAttrs.Value.Item3, geoAttrs.Value.Item1, geoAttrs.Value.Item2);
                            if (blockIndex == -1)
                                blockIndex = doc.InstanceDefinitions.Find(comp.Name).Index;

							// The definition is made around the stored base point, so the instance
							// starts at the origin, is scaled and rotated about it, and its
							// insertion point is the picked point.
							var instanceId = doc.Objects.AddInstanceObject(blockIndex, Transform.PlaneToPlane(Plane.WorldXY, Plane.WorldXY));
							var instanceObj = new ObjRef(instanceId).Object();

							if (cbScale.Text == "")
								doc.Objects.Transform(instanceId, Transform.Scale(Point3d.Origin, Convert.ToDouble(Properties.Settings.Default.addCompFormScale)), true);
							else
								doc.Objects.Transform(instanceId, Transform.Scale(Point3d.Origin, Convert.ToDouble(cbScale.Text)), true);


							// Translation comes after the scale about the origin so the scale does
							// not shift the insertion; e.g. scale 10 then pick (5,2,0) puts the
							// base point at (5,2,0).
							doc.Objects.Transform(instanceId, Transform.Translation(pt - Point3d.Origin), true);
							instanceObj = new ObjRef(instanceId).Object();
							// The "-" placeholders stay only when the point is not on a curve,
							// or when the picked curve carries no dimension.
							instanceObj.Attributes.SetUserString("NPIDDimension", "-");
							instanceObj.Attributes.SetUserString("NPIDSystem", "-");
							instanceObj.CommitChanges();
							// Only a point on a curve takes a pipe; on other objects it is placed as off a pipe.
							if (gp.PointOnObject()?.Curve() != null)
							{
								var crv = gp.PointOnObject().Curve();
								crv.ClosestPoint(pt, out double outParam);
								var tan = crv.TangentAt(outParam);
								// The signed angle of the tangent in the XY plane, from -pi to pi.
								var angle = Math.Atan2(tan.Y, tan.X);
								// Rotating about the picked point keeps it fixed; a tangent of
								// (0,1,0) gives pi/2, a quarter turn.
								doc.Objects.Transform(instanceId, Transform.Rotation(angle, Vector3d.ZAxis, pt), true);

								instanceObj = new ObjRef(instanceId).Object();

								// The pipe data is taken from the picked curve; one without a
								// dimension is no pipe.
								var pipe = gp.PointOnObject().Object();
								if (pipe.Attributes.GetUserString("NPIDDimension") == null)
								{
									csLogger.log("Selected pipe is not valid!");
								}
								else
								{
									instanceObj.Attributes.SetUserString("NPIDOnPipe", pipe.Attributes.GetUserString("NPIDPipeID"));
									// The dimension text comes from the picked curve's layer name,
									// while its ID comes from the curve's user string.
									instanceObj.Attributes.SetUserString("NPIDDimension", csMethods.getDimensionFromLayer(doc.Layers[gp.PointOnObject().Object().Attributes.LayerIndex].Name));
									instanceObj.Attributes.SetUserString("NPIDDimensionID", pipe.Attributes.GetUserString("NPIDDimID"));
									instanceObj.Attributes.SetUserString("NPIDSysCode", pipe.Attributes.GetUserString("NPIDSysCode"));
									instanceObj.Attributes.SetUserString("NPIDSystem", pipe.Attributes.GetUserString("NPIDSystem"));
									instanceObj.Attributes.SetUserString("NPIDSysID", pipe.Attributes.GetUserString("NPIDSystemID"));
									instanceObj.Attributes.SetUserString("NPIDOnPipeGuid", gp.PointOnObject().Object().Id.ToString());
									// Only on-pipe instances are moved to a component layer;
									// others stay on the layer they were added to.
									instanceObj.Attributes.LayerIndex = Logic.Handlers.csLayerHandler.getComponentLayerIndex(pipe.Attributes.GetUserString("NPIDSystem"), comp.Type, comp.Name);
									instanceObj.CommitChanges();
								}
							}

							// The object is fetched again after transforms and commits so these
							// edits apply to the document's current object.
							instanceObj = new ObjRef(instanceId).Object();
							instanceObj.Attributes.SetUserString("NPIDType", comp.Type);
							// Scale is stored in invariant culture, which is how change mode
							// parses it back; e.g. "2,5" typed under a comma-decimal culture is
							// stored as "2.5".
							instanceObj.Attributes.SetUserString("NPIDScale", Convert.ToDouble(cbScale.Text).ToString(System.Globalization.CultureInfo.InvariantCulture));
							instanceObj.Attributes.SetUserString("NPIDCertified", "Not Certified");
							instanceObj.CommitChanges();
							// SYMBOLS instances get no block flag or component ID.
							if (comp.Type != "SYMBOLS")
							{
								instanceObj = new ObjRef(instanceId).Object();
								instanceObj.Attributes.SetUserString("isNPIDBlock", "true");
								instanceObj.Attributes.SetUserString("NPIDComponentID", comp.ID + "");
								instanceObj.CommitChanges();
							}
						}
						else
							break;
					}
				}
				finally
				{
				}
			}
			this.Close();
		}

		/// <summary>
		/// Finds the solid hatch pattern under its name in several languages, falling back to the
		/// document's first pattern, and points every hatch in the geometry at it; if none is
		/// found, hatches keep their pattern index.
		/// </summary>
		void FixHatches(ref (GeometryBase[] Item1, ObjectAttributes[] Item2, Point3d Item3)? geoAttrs)
		{
			var solidHatch = RhinoDoc.ActiveDoc.HatchPatterns.FindName("Solid");
			solidHatch = solidHatch ?? RhinoDoc.ActiveDoc.HatchPatterns.FindName("Sólido");
			solidHatch = solidHatch ?? RhinoDoc.ActiveDoc.HatchPatterns.FindName("Solide");
			solidHatch = solidHatch ?? RhinoDoc.ActiveDoc.HatchPatterns.FindName("Solido");
			solidHatch = solidHatch ?? RhinoDoc.ActiveDoc.HatchPatterns.FindName("Твёрдый");
			solidHatch = solidHatch ?? RhinoDoc.ActiveDoc.HatchPatterns.FindName("固体");
			try
			{
				solidHatch = solidHatch ?? RhinoDoc.ActiveDoc.HatchPatterns.FirstOrDefault();
			}
			catch { }
			for (var i = 0; i < geoAttrs.Value.Item1.Count(); i++)
			{
				if (geoAttrs.Value.Item1[i] is Hatch)
					if (solidHatch != null)
						(geoAttrs.Value.Item1[i] as Hatch).PatternIndex = solidHatch.Index;
			}
		}
		/// <summary>
		/// Nothing in this form reads it; each change run replaces it with the instances it
		/// created.
		/// </summary>
		static internal List<RhinoObject> changedObjs = new List<RhinoObject>();
		private void fromChangeType_Change_Click()
		{
			changedObjs = new List<RhinoObject>();
			RhinoDoc doc = RhinoDoc.ActiveDoc;
			using (pnidEntities ctx = new pnidEntities())
			{
				foreach (var obj in selObjs)
				{
					var dim = obj.Attributes.GetUserString("NPIDDimension");
					var system = obj.Attributes.GetUserString("NPIDSystem");
					var pipeId = obj.Attributes.GetUserString("NPIDOnPipe");
					var sysCD = obj.Attributes.GetUserString("NPIDSysCode");
					var dimId = obj.Attributes.GetUserString("NPIDDimensionID");
					var sysId = obj.Attributes.GetUserString("NPIDSysID");
					var pipeGuidStr = obj.Attributes.GetUserString("NPIDOnPipeGuid");
					var scale = obj.Attributes.GetUserString("NPIDScale");
					// The bounding-box centre stands in for the object's position when locating
					// the nearest point on its pipe.
					var objCenterPt = obj.Geometry.GetBoundingBox(true).Center;
					// A GUID that no longer resolves is looked up again by the closest pipe. An
					// object placed off a pipe (no GUID), or with no curve left to take, is
					// replaced where it stands, unturned.
					var pipeObj = pipeGuidStr == null ? null : new ObjRef(new Guid(pipeGuidStr)).Object();
					if (pipeObj == null && pipeGuidStr != null)
					{
						pipeGuidStr = csMethods.UpdatePipeGuidWithClosest(obj, doc);
						pipeObj = pipeGuidStr == null ? null : new ObjRef(new Guid(pipeGuidStr)).Object();
					}

					var crv = pipeObj?.Geometry as Curve;
					double outParam = 0;
					crv?.ClosestPoint(objCenterPt, out outParam);
					// Without a curve outParam stays 0 and the old insertion point is used.
					var pt = crv?.PointAt(outParam) ?? (obj as InstanceObject).InsertionPoint;

					// The old object is deleted before its replacement is added, so a failure
					// later in the loop leaves it removed.
					doc.Objects.Delete(obj, true, true);

					// Every selected object is replaced by the same list selection.
					var ID = Convert.ToInt32(lvComponent.SelectedItems[0].SubItems[1].Text);
					var comp = ctx.Component.Where(r => r.ID == ID).FirstOrDefault();

					var geoAttrs = csMethods.DeserializeFromBytes(comp.Data) as (GeometryBase[], ObjectAttributes[], Point3d)?;
					// Hatches and curves are set as in placement.
					FixHatches(ref geoAttrs);
					for (var i = 0; i < geoAttrs.Value.Item1.Count(); i++)
						if (geoAttrs.Value.Item1[i] is Curve)
							geoAttrs.Value.Item2[i].DisplayOrder = 3;
					var blockIndex = doc.InstanceDefinitions.Add(comp.Name, "", geoAttrs.Value.Item3, geoAttrs.Value.Item1, geoAttrs.Value.Item2);
					if (blockIndex == -1)
						blockIndex = doc.InstanceDefinitions.Find(comp.Name).Index;

					var instanceId = doc.Objects.AddInstanceObject(blockIndex, Transform.PlaneToPlane(Plane.WorldXY, Plane.WorldXY));
					var instanceObj = new ObjRef(instanceId).Object();
					doc.Objects.Transform(instanceId, Transform.Scale(Point3d.Origin, Convert.ToDouble(scale, System.Globalization.CultureInfo.InvariantCulture)), true);
					doc.Objects.Transform(instanceId, Transform.Translation(pt - Point3d.Origin), true);
					// With no curve the X axis gives angle 0, leaving the instance unrotated.
					var tan = crv?.TangentAt(outParam) ?? Vector3d.XAxis;
					var angle = Math.Atan2(tan.Y, tan.X);
					doc.Objects.Transform(instanceId, Transform.Rotation(angle, Vector3d.ZAxis, pt), true);

					instanceObj = new ObjRef(instanceId).Object();
					instanceObj.Attributes.SetUserString("NPIDDimension", dim);
					instanceObj.Attributes.SetUserString("NPIDScale", scale);
					instanceObj.Attributes.SetUserString("NPIDSystem", system);
					instanceObj.Attributes.SetUserString("NPIDOnPipe", pipeId);
					instanceObj.Attributes.SetUserString("NPIDSysCode", sysCD);
					instanceObj.Attributes.SetUserString("NPIDDimensionID", dimId);
					instanceObj.Attributes.SetUserString("NPIDSysID", sysId);
					// This may be the GUID found by the closest-pipe lookup, not the original one.
					instanceObj.Attributes.SetUserString("NPIDOnPipeGuid", pipeGuidStr);
					instanceObj.Attributes.SetUserString("NPIDType", comp.Type);
					instanceObj.Attributes.SetUserString("isNPIDBlock", "true");
					instanceObj.Attributes.SetUserString("NPIDComponentID", comp.ID + "");
					// The layer comes from the system stored on the old object, not from the pipe.
					instanceObj.Attributes.LayerIndex = Logic.Handlers.csLayerHandler.getComponentLayerIndex(system,comp.Type, comp.Name);
					instanceObj.CommitChanges();
					changedObjs.Add(instanceObj);
				}
			}
			doc.Views.Redraw();
		}

		/// <summary>
		/// Double-clicking runs the same checks and action as the button.
		/// </summary>
		private void lvComponent_DoubleClick(object sender, EventArgs e)
		{
			btnAdd.PerformClick();
		}

		private void tbSearch_TextChanged(object sender, EventArgs e)
		{
			// A type typed into the combo is loaded here, as no selection change loaded it.
			updateCache();
			// Every keystroke rebuilds the list from the cache, filtered by the whole search text.
			loadComponents(tbSearch.Text);
		}
		#endregion

		#region Form Designer
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The ID column has width 0, so it is hidden while still holding the ID; the form is
		/// TopMost and offers twelve preset scales.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.cbType = new System.Windows.Forms.ComboBox();
			this.lvComponent = new System.Windows.Forms.ListView();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.colID = new System.Windows.Forms.ColumnHeader();
			this.btnAdd = new System.Windows.Forms.Button();
            this.cbScale = new System.Windows.Forms.ComboBox();
            this.lblScale = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbSearch = new System.Windows.Forms.TextBox();
            this.lblProjectName = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(27, 133);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Type : ";
            // 
            // cbType
            // 
            this.cbType.FormattingEnabled = true;
            this.cbType.Location = new System.Drawing.Point(98, 130);
            this.cbType.Name = "cbType";
            this.cbType.Size = new System.Drawing.Size(244, 21);
            this.cbType.TabIndex = 1;
            this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
            // 
            // lvComponent
            // 
            this.lvComponent.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colID});
            this.lvComponent.FullRowSelect = true;
            this.lvComponent.HideSelection = false;
            this.lvComponent.Location = new System.Drawing.Point(30, 215);
            this.lvComponent.MultiSelect = false;
            this.lvComponent.Name = "lvComponent";
            this.lvComponent.Size = new System.Drawing.Size(312, 325);
            this.lvComponent.TabIndex = 2;
            this.lvComponent.UseCompatibleStateImageBehavior = false;
            this.lvComponent.View = System.Windows.Forms.View.Details;
            this.lvComponent.DoubleClick += new System.EventHandler(this.lvComponent_DoubleClick);
            // 
            // colName
            // 
            this.colName.Text = "Name";
            this.colName.Width = 300;
            // 
            // colID
            // 
            this.colID.Width = 0;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(267, 554);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 3;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // cbScale
            // 
            this.cbScale.FormattingEnabled = true;
            this.cbScale.Items.AddRange(new object[] {
            "1",
            "5",
            "10",
            "15",
            "20",
            "25",
            "30",
            "35",
            "40",
            "45",
            "50",
            "75"});
            this.cbScale.Location = new System.Drawing.Point(98, 157);
            this.cbScale.Name = "cbScale";
            this.cbScale.Size = new System.Drawing.Size(244, 21);
            this.cbScale.TabIndex = 5;
            // 
            // lblScale
            // 
            this.lblScale.AutoSize = true;
            this.lblScale.Location = new System.Drawing.Point(27, 160);
            this.lblScale.Name = "lblScale";
            this.lblScale.Size = new System.Drawing.Size(43, 13);
            this.lblScale.TabIndex = 4;
            this.lblScale.Text = "Scale : ";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(27, 195);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Search : ";
            // 
            // tbSearch
            // 
            this.tbSearch.Location = new System.Drawing.Point(83, 192);
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.Size = new System.Drawing.Size(259, 20);
            this.tbSearch.TabIndex = 7;
            this.tbSearch.TextChanged += new System.EventHandler(this.tbSearch_TextChanged);
            // 
            // lblProjectName
            // 
            this.lblProjectName.AutoSize = true;
            this.lblProjectName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProjectName.Location = new System.Drawing.Point(39, 99);
            this.lblProjectName.Name = "lblProjectName";
            this.lblProjectName.Size = new System.Drawing.Size(12, 16);
            this.lblProjectName.TabIndex = 8;
            this.lblProjectName.Text = "-";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::ObvaDex.Properties.Resources.Valvivel_Software_Logo_20;
            this.pictureBox1.Location = new System.Drawing.Point(83, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(188, 79);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 35;
            this.pictureBox1.TabStop = false;
            // 
            // FormAddComponent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(354, 587);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblProjectName);
            this.Controls.Add(this.tbSearch);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbScale);
            this.Controls.Add(this.lblScale);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.lvComponent);
            this.Controls.Add(this.cbType);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAddComponent";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add Component";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FormAddComponent_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion
	}
}
