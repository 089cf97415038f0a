/*
 * Finds or builds the layer tree NPID::system::type::name in the active Rhino document and returns
 * the index of the deepest layer. getComponentLayerIndex looks up all four levels, then creates
 * only the missing levels below the deepest one that exists. Each level is created through
 * createChildLayer under its parent's index. getPipeLayerIndex calls it with type PIPE and then
 * colours the pipe layer and its system layer.
 */
using System.Drawing;
using System.Linq;
using Rhino;
using Rhino.DocObjects;

namespace ObvaDex.Logic.Handlers
{
    internal class csLayerHandler
    {
        /// <summary>
        /// For system HW, type VALVE and name DN50 the target is NPID::HW::VALVE::DN50; if only
        /// NPID::HW exists, VALVE and then DN50 are created beneath it. Each branch returns the
        /// index from a fresh full-path lookup after creating layers, not from createChildLayer.
        /// </summary>
        internal static int getComponentLayerIndex(string systemName, string type, string name)
        {
            var doc = RhinoDoc.ActiveDoc;

            var componentLayerFullPath      = "NPID" + "::" + systemName + "::" + type + "::" + name;
            var typeLayerFullPath           = "NPID" + "::" + systemName + "::" + type;
            var systemLayerFullPath         = "NPID" + "::" + systemName;
            var npidLayerFullPath           = "NPID";

            // All four levels are looked up before any layer is created, and the branches below
            // test them from deepest to shallowest.
            var componentLayerIndex         = doc.Layers.FindByFullPath(componentLayerFullPath, -1);
            var typeLayerIndex              = doc.Layers.FindByFullPath(typeLayerFullPath, -1);
            var systemLayerIndex            = doc.Layers.FindByFullPath(systemLayerFullPath, -1);
            var npidLayerIndex              = doc.Layers.FindByFullPath(npidLayerFullPath, -1);

            if (componentLayerIndex > -1) { /*component layer exist*/ return componentLayerIndex; }

            if (typeLayerIndex > -1) // add only component layer index bc type layer index not -1
            {
                createChildLayer(name, typeLayerIndex);
                componentLayerIndex = doc.Layers.FindByFullPath(componentLayerFullPath, -1);
                return componentLayerIndex;
            }

            if (systemLayerIndex > -1) // add from  type to component bc system layer index not -1
            {
                var typeLayerIndexNew = createChildLayer(type, systemLayerIndex);
                createChildLayer(name, typeLayerIndexNew);
                componentLayerIndex = doc.Layers.FindByFullPath(componentLayerFullPath, -1);
                return componentLayerIndex;
            }

            if (npidLayerIndex > -1) // add all -> system, type and component
            {
                var systemLayerIndexNew = createChildLayer(systemName, npidLayerIndex);
                var typeLayerIndexNew = createChildLayer(type, systemLayerIndexNew);
                createChildLayer(name, typeLayerIndexNew);
                componentLayerIndex = doc.Layers.FindByFullPath(componentLayerFullPath, -1);
                return componentLayerIndex;
            }

            // With no NPID root at all, the root is added as a top-level black layer and the whole
            // chain is built under it.
            var newNPIDLayerIndex = doc.Layers.Add("NPID", System.Drawing.Color.Black);

            var newSystemLayerIndex = createChildLayer(systemName, newNPIDLayerIndex);
            var newTypeLayerIndex = createChildLayer(type, newSystemLayerIndex);
            var newComponentLayerIndex = createChildLayer(name, newTypeLayerIndex);
            componentLayerIndex = doc.Layers.FindByFullPath(componentLayerFullPath, -1);
            return componentLayerIndex;
        }

        /// <summary>
        /// Adds layerName as a child of the layer at parentIndex and returns the index from
        /// Layers.Add, which the next level down uses as its parent.
        /// </summary>
        internal static int createChildLayer(string layerName, int parentIndex)
        {
            var childLayer = new Layer { Name = layerName, ParentLayerId = RhinoDoc.ActiveDoc.Layers[parentIndex].Id };
            return RhinoDoc.ActiveDoc.Layers.Add( childLayer );
        }

        private Color getSystemColor()
        {
            return Color.Black;
        }

        /// <summary>
        /// Makes sure NPID::system::PIPE::selLayerName exists, then gives that layer and the
        /// NPID::system layer the colour layerColor. The system layer is looked up again because
        /// getComponentLayerIndex does not return its index.
        /// </summary>
        internal static int getPipeLayerIndex(string systemName, string selLayerName, Color layerColor)
        {
            RhinoDoc rhinoDoc = RhinoDoc.ActiveDoc;
            int pipeLayerIndex = getComponentLayerIndex(systemName, "PIPE", selLayerName);

            var systemLayerFullName = "NPID" + "::" + systemName;
            var systemLayerIndex = rhinoDoc.Layers.FindByFullPath(systemLayerFullName, -1);

            rhinoDoc.Layers[pipeLayerIndex].Color = layerColor;
            rhinoDoc.Layers[systemLayerIndex].Color = layerColor;

            return pipeLayerIndex;
        }
    }
}
