/*
 * Reads a shape's flip and change modes from integer child values of an XML node; a missing child
 * keeps the default, which is the enum's zero value for flip mode and scale for change mode.
 */
using System.Xml.Linq;
using UnityEngine;

namespace RENVEVIA
{
    public class ConfigShape
    {
        public Shape.FlipMode FlipMode                { get; private set; }
        public Shape.ChangeMode ChangeMode            { get; private set; } = Shape.ChangeMode.scale;

        public ConfigShape (XElement node)
        {
            Parse (node);
        }

        private void Parse (XElement node)
        {
            FlipMode            = (Shape.FlipMode)node.ChildValue<int> ("flipMode", (int)FlipMode);
            ChangeMode          = (Shape.ChangeMode)node.ChildValue<int> ("changeMode", (int)ChangeMode);
        }
    }
}
