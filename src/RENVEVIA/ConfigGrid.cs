/*
 * Holds grid layout settings read once from one XML element, with the property initializers as
 * defaults for anything the element omits.
 */
using System.Xml.Linq;

namespace RENVEVIA
{
	public class ConfigGrid
	{
		public Grid.ShowMode ShowMode { get; private set; } = Grid.ShowMode.alphaFromCenter;
		public int N { get; private set; } = 2;

		public int PartsX { get; private set; }
		public int PartsY { get; private set; }
		public Grid.ImageStartMode ImageStartMode { get; private set; } = Grid.ImageStartMode.random;
		public int ImageStartIndex { get; private set; }
		public float ImageChangeTime { get; private set; } = 0.25f;
		public float StartScale { get; private set; } = 0.03f;
		public float StartScaleDelay { get; private set; } = 1.0f;

		public Grid.GridType GridType { get; private set; }
		public HexagonGenerator.HexagonMode HexagonMode { get; private set; }
		public TriangleGenerator.TriangleMode TriangleMode { get; private set; }

		public bool CheckBorders { get; private set; }
		public bool CheckUnions { get; private set; }

		public ConfigShape Shape { get; private set; }
		/// <summary>
		/// Everything is parsed at construction and the setters are private, so the values are
		/// fixed afterwards.
		/// </summary>
		public ConfigGrid(XElement node)
		{
			Parse(node);
		}

		private void Parse(XElement node)
		{
			// Each read passes the current property value as its default, so a missing child or
			// attribute keeps the initializer value. Enums are read as integers. PartsX, PartsY
			// and N come from attributes; the other values come from child elements.
			ShowMode = (Grid.ShowMode)node.ChildValue("showMode", (int)ShowMode);
			PartsX = node.AttributeValue("partsX", PartsX);
			PartsY = node.AttributeValue("partsY", PartsY);
			N = node.AttributeValue("N", N);

			ImageStartMode = (Grid.ImageStartMode)node.ChildValue("imageStartMode", (int)ImageStartMode);
			ImageStartIndex = node.ChildValue("imageStartIndex", ImageStartIndex);
			ImageChangeTime = node.ChildValue("imageChangeTime", ImageChangeTime);

			GridType = (Grid.GridType)node.ChildValue("gridType", (int)GridType);

			HexagonMode = (HexagonGenerator.HexagonMode)node.ChildValue("hexagonMode", (int)HexagonMode);

			TriangleMode = (TriangleGenerator.TriangleMode)node.ChildValue("triangleMode", (int)TriangleMode);

			CheckBorders = node.ChildValue("checkBorders", CheckBorders);
			CheckUnions = node.ChildValue("checkUnions", CheckUnions);

			StartScale = node.ChildValue("startScale", StartScale);
			StartScaleDelay = node.ChildValue("startScaleDelay", StartScaleDelay);

			// Shape stays null when the element has no shape child.
			XElement elShape = node.Element("shape");
			if (elShape != null)
			{
				Shape = new ConfigShape(elShape);
			}
		}
	}
}
