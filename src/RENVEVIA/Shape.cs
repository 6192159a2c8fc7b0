/*
 * Builds a flat mesh for one piece of an image puzzle from a list of outline points, clips it to
 * the image rectangle, and lets a click swap the piece's image through its Grid. GeneratePolygon
 * centres the points on their centroid, moves the transform by that centroid, and may clip through
 * CheckIntersectionPolygon, which can rebuild or destroy the object. It then fills the mesh
 * through CreateMesh and finishes through SetGenerics, which sets UVs, edges, material and
 * collider. SetGrid must come before any of this, because the build reads grid settings. Every
 * shader value goes through one shared MaterialPropertyBlock that is reapplied to the renderer
 * after each change.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RENVEVIA
{
	/// <summary>
	/// Awake reads this AudioSource without a null check, so the attribute is what guarantees it
	/// exists.
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class Shape : MonoBehaviourGC
	{
		public enum ShowMode
		{
			none, hidden, scale, alpha
		};
		public enum ChangeMode
		{
			none, change, alpha, scale, scaleHorizontally, scaleVertically,
		};
		public enum FlipMode
		{
			none, rotateLeft, rotateRight, rotateleftAndFlipX, flipX, flipY,
		};

		// property
		public int ParentIndex { get; private set; } = -1;
		/// <summary>
		/// Outline points relative to the transform after centring; while isPolygon is true the
		/// last entry is the fan centre until SetGenerics removes it.
		/// </summary>
		protected List<Vector3> buildPoints;

		/// <summary>
		/// Edges in parent-local coordinates, captured once in SetGenerics; they do not follow
		/// later movement of the transform.
		/// </summary>
		private List<Edge> edges = new List<Edge>();

		private int shapeIndex;
		public int ShapeIndex
		{
			get { return shapeIndex; }
			// Needs meshRenderer, so it only works after CreateMesh has run.
			set { shapeIndex = value; MaterialPropertyBlock.SetFloat("_ShapeIndex", value); meshRenderer.SetPropertyBlock(MaterialPropertyBlock); }
		}

		public int CurrentImage { get; protected set; } = -1;
		/// <summary>
		/// Starts at -2 so that the initial CurrentImage of -1 never counts as correct.
		/// </summary>
		protected int wantedImage = -2;

		private bool isPolygon;
		public bool IsPolygon { get { return isPolygon; } }

		public Vector3 StartLocalPosition { get; private set; } = Vector3.zero;
		public Vector3 ActivateLocalPosition { get; private set; } = Vector3.zero;

		private Grid grid;

		private MaterialPropertyBlock materialPropertyBlock;
		/// <summary>
		/// Created lazily and shared by every setter below, so values written by one setter persist
		/// when another reapplies the block.
		/// </summary>
		private MaterialPropertyBlock MaterialPropertyBlock
		{
			get
			{
				if (materialPropertyBlock == null)
				{
					materialPropertyBlock = new MaterialPropertyBlock();
				}
				return materialPropertyBlock;
			}
		}

		protected MeshRenderer meshRenderer;
		private AudioSource audioSource;

		public List<Shape> neighbors = new List<Shape>();

		public bool HasCorrectImage { get { return CurrentImage == wantedImage; } }
		public bool Interactable { get; set; }

		protected virtual void Awake()
		{
			audioSource = gameObject.GetComponent<AudioSource>();
			audioSource.playOnAwake = false;
		}

		/// <summary>
		/// Only the moveHorizontalRight mode does any per-frame work; the other modes fall through.
		/// </summary>
		protected virtual void Update()
		{
			if (!Interactable)
				return;

			if (grid == null)
				return;

			switch (grid.gridMode)
			{
				case Grid.GridMode.none:
					break;
				case Grid.GridMode.after:
					break;
				case Grid.GridMode.moveHorizontalRight:

					float half = GameController.ImageHalfSizeX;
					float negHalf = -half;
					float width = GameController.ImageSizeX;

					transform.Translate(grid.MoveSpeed * Time.deltaTime, 0f, 0f);

					Vector3 pos = transform.localPosition;

					var b = meshRenderer.bounds;
					var min = b.min;
					var max = b.max;
					// Once the renderer's bounds are wholly right of the image edge, the piece
					// jumps left by width * (1 + startScale), since ActivateLocalPosition.x + diff
					// equals pos.x. With pos.x 12, width 10 and startScale 0.5, the new x is -3.
					if (min.x >= half)
					{
						var diff = pos.x - ActivateLocalPosition.x;
						transform.localPosition = new Vector3(ActivateLocalPosition.x - width + diff - grid.startScale * width, pos.y, pos.z);
					}

					// 3 is the value used when the bounds cross neither edge. Crossing the right
					// edge gives the fraction left of it, e.g. min.x 4, half 5, size 2 gives 0.5.
					// Crossing the left edge gives a negative value, e.g. max.x -4, negHalf -5,
					// size 2 gives -0.5.
					float r1 = 3f;
					if (half >= min.x && half <= max.x)
					{
						r1 = (half - min.x) / b.size.x;
					}
					else if (negHalf >= min.x && negHalf <= max.x)
					{
						r1 = (negHalf - max.x) / b.size.x;
					}

					MaterialPropertyBlock.SetFloat("_Ratio", r1);
					meshRenderer.SetPropertyBlock(MaterialPropertyBlock);
					break;

				default:
					break;
			}


		}

		public void SetOutlineColor(Color color)
		{
			MaterialPropertyBlock.SetVector("_OutlineColor", color);
			meshRenderer.SetPropertyBlock(MaterialPropertyBlock);
		}

		// set color to shape material property block
		public void SetColor(string colorName, Color color)
		{
			MaterialPropertyBlock.SetVector(colorName, color);
			meshRenderer.SetPropertyBlock(MaterialPropertyBlock);
		}

		// set material float
		public void SetMaterialFloat(string name, float value)
		{
			MaterialPropertyBlock.SetFloat(name, value);
			meshRenderer.SetPropertyBlock(MaterialPropertyBlock);
		}

		public void SetMaterialVector(string name, Vector4 vector)
		{
			MaterialPropertyBlock.SetVector(name, vector);
			meshRenderer.SetPropertyBlock(MaterialPropertyBlock);
		}

		/// <summary>
		/// Assigns meshRenderer, which every property setter in this class dereferences.
		/// </summary>
		protected Mesh CreateMesh()
		{
			MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
			Mesh mesh = meshFilter.mesh;
			mesh.Clear();
			return mesh;
		}

		public void SetGrid(Grid gr)
		{
			grid = gr;
		}

		public void Activate()
		{
			gameObject.SetActive(true);
		}

		public void SetParentIndex(int parentIndex)
		{
			ParentIndex = parentIndex;
		}

		public void SetInteractable()
		{
			SetInteractable(true);
		}

		/// <summary>
		/// ActivateLocalPosition is the reference point for the wrap-around in Update.
		/// </summary>
		public void SetInteractable(bool refreshActivatePosition)
		{
			Interactable = true;
			if (refreshActivatePosition)
			{
				ActivateLocalPosition = transform.localPosition;
			}
		}

		public void SetUninteractable()
		{
			Interactable = false;
		}

		/// <summary>
		/// Duplicate test used while clipping: a point matches on exact equality, either
		/// approximate comparison, or all three axis differences being near zero.
		/// </summary>
		private bool HasPoint(List<Vector3> list, Vector3 point)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].Equals(point))
				{
					return true;
				}

				if (list[i].ApproxEquals(point))
				{
					return true;
				}

				if (list[i].ApproxEqualsMag(point))
				{
					return true;
				}

				if (!MathUtils.IsZero(list[i].x - point.x))
					continue;
				if (!MathUtils.IsZero(list[i].y - point.y))
					continue;
				if (!MathUtils.IsZero(list[i].z - point.z))
					continue;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns true when the object was rebuilt or destroyed and false when it is left as is;
		/// it always returns false when grid.checkBorders is off.
		/// </summary>
		protected bool CheckIntersectionPolygon(List<Shape> shapeList, bool isClosed)
		{
			if (!grid.checkBorders)
				return false;

			List<Vector3> newBuildPoints = new List<Vector3>(buildPoints.Count);
			// For a closed outline the last build point is left out of the test.
			int offset = isClosed ? 1 : 0;

			List<Vector3> shapePoints = new List<Vector3>(buildPoints.Count);

			float halfX = GameController.ImageHalfSizeX;
			float halfY = GameController.ImageHalfSizeY;

			Vector3 maxPos = new Vector3(10000000000f, 10000000000f, 0f);
			Vector3 minPos = new Vector3(-10000000000f, -10000000000f, 0f);

			bool hasChanged = false;
			bool cornerChanged = false;
			// Corners are pulled 0.001 inward so they pass PointInGrid and stay strictly inside
			// the rectangle.
			float epsilon = 0.001f;
			List<Vector3> gridCorners = new List<Vector3>(4)
			{
				new Vector3(-halfX + epsilon, -halfY + epsilon, 0f), new Vector3(-halfX + epsilon, halfY - epsilon, 0f), new Vector3(halfX - epsilon, halfY - epsilon, 0f), new Vector3(halfX - epsilon, -halfY + epsilon, 0f)
			};

			var inGrid = true;
			for (int i = 0; i < (buildPoints.Count - offset); i++)
			{
				var point = buildPoints[i] + transform.localPosition;

				minPos = Vector3.Min(minPos, point);
				maxPos = Vector3.Max(maxPos, point);

				shapePoints.Add(point);

				if (inGrid && !PointInGrid(point))
					inGrid = false;
			}

			// Every point is inside, so no clipping is needed.
			if (inGrid)
				return false;

			List<Edge> gridEdges = new List<Edge>(4);
			var len = gridCorners.Count;
			for (int i = 0; i < len; i++)
			{
				gridEdges.Add(new Edge(gridCorners[i], gridCorners[(i + 1) % len]));
			}

			var count = shapePoints.Count;
			// For each outline edge, it keeps the inside endpoints and any crossings with the
			// rectangle's sides, converts them back to local coordinates and skips duplicates.
			// Only new crossings mark the outline as changed.
			for (int i = 0; i < count; i++)
			{
				int index1 = i;
				var index2 = (i + 1) % count;

				var p = shapePoints[index1] - transform.localPosition;
				if (PointInGrid(shapePoints[index1]))
				{
					if (!HasPoint(newBuildPoints, p))
					{
						newBuildPoints.Add(p);
					}
				}

				for (int j = 0; j < gridEdges.Count; j++)
				{
					Vector3 intersection;
					var intersect = MathUtils.LineSegementsIntersect(gridEdges[j].point1,
										gridEdges[j].point2,
										shapePoints[index1], shapePoints[index2], out intersection);

					if (!intersect)
						continue;

					if (!PointInGrid(intersection))
						continue;

					intersection -= transform.localPosition;
					if (!HasPoint(newBuildPoints, intersection))
					{
						newBuildPoints.Add(intersection);
						hasChanged = true;
					}
				}

				var p2 = shapePoints[index2] - transform.localPosition;
				if (PointInGrid(shapePoints[index2]))
				{
					if (!HasPoint(newBuildPoints, p2))
					{
						newBuildPoints.Add(p2);
					}
				}
			}

			// Adds at most one rectangle corner per call; the break stops after the first new
			// corner found inside the outline.
			for (int i = 0; i < len; i++)
			{
				if (MathUtils.PointInPolygon(gridCorners[i], shapePoints))
				{
					var p = gridCorners[i] - transform.localPosition;
					if (!HasPoint(newBuildPoints, p))
					{
						newBuildPoints.Add(p);
						hasChanged = true;
						cornerChanged = true;
						break;
					}
				}
			}

			// Fewer than three points cannot form a triangle, so the piece is removed; returning
			// true tells GeneratePolygon to stop building.
			if (newBuildPoints.Count < 3)
			{
				Destroy(gameObject);
				return true;
			}
			else if (!hasChanged && (newBuildPoints.Count == (buildPoints.Count - offset)))
			{
				return false;
			}

			gameObject.name = "cr_pol_" + newBuildPoints.Count + string.Format(" ({0})", gameObject.name);

			// The rebuild passes checkInGrid as false, so it does not clip again. It omits the
			// centre point when a corner was added, which makes the fan start from the last
			// outline vertex.
			GeneratePolygon(shapeList, newBuildPoints, true, false, !cornerChanged);
			return true;
		}

		/// <summary>
		/// Orders points by descending atan2 around the local origin: (1,0), (0,1), (-1,0) and
		/// (0,-1) come out as (-1,0), (0,1), (1,0), (0,-1).
		/// </summary>
		private List<Vector3> SortByAngle(List<Vector3> poly)
		{
			List<Grid.Point> points = new List<Grid.Point>(poly.Count);
			for (int i = 0; i < poly.Count; i++)
			{
				var angle = Mathf.Atan2(poly[i].y, poly[i].x);
				points.Add(new Grid.Point() { angle = angle, point = poly[i] });
			}
			points.Sort(delegate (Grid.Point x, Grid.Point y)
			{
				return y.angle.CompareTo(x.angle);
			});

			var newPolygon = new List<Vector3>();
			for (int i = 0; i < points.Count; i++)
			{
				newPolygon.Add(points[i].point);
			}

			return newPolygon;
		}

		/// <summary>
		/// Inclusive test against the image rectangle with a 0.001 margin; PointInGridInner below
		/// uses the same bounds but excludes points on them.
		/// </summary>
		protected bool PointInGrid(Vector3 point)
		{
			var halfX = GameController.ImageHalfSizeX;
			var halfY = GameController.ImageHalfSizeY;

			var boundX = halfX + 0.001f;
			var boundY = halfY + 0.001f;

			return point.x >= -boundX && point.x <= boundX && point.y >= -boundY && point.y <= boundY;
		}

		protected bool PointInGridInner(Vector3 point)
		{
			var halfX = GameController.ImageHalfSizeX;
			var halfY = GameController.ImageHalfSizeY;

			var boundX = halfX + 0.001f;
			var boundY = halfY + 0.001f;

			return point.x > -boundX && point.x < boundX && point.y > -boundY && point.y < boundY;
		}

		/// <summary>
		/// UVs come from world position mapped onto the image. With a width of 10, x = -5 gives u =
		/// 0 and x = 2.5 gives u = 0.75. uv0 and uv1 start reversed so the loop shrinks them to the
		/// piece's UV bounds.
		/// </summary>
		protected void SetGenerics(List<Shape> shapeList, Mesh mesh)
		{
			var fullWidth = GameController.ImageSizeX;
			var fullHeight = GameController.ImageSizeY;

			float halfX = fullWidth * 0.5f;
			float halfY = fullHeight * 0.5f;


			Vector2 uv0 = new Vector2(1f, 1f);
			Vector3 uv1 = new Vector2(0f, 0f);
			Vector2[] p = new Vector2[buildPoints.Count];
			for (int i = 0; i < p.Length; i++)
			{
				var pp = transform.localToWorldMatrix.MultiplyPoint(buildPoints[i]);

				var x = pp.x + halfX;
				var y = pp.y + halfY;

				var uv = new Vector2((x / fullWidth), (y / fullHeight));

				p[i].x = uv.x;
				p[i].y = uv.y;

				uv0 = Vector2.Min(uv0, uv);
				uv1 = Vector2.Max(uv1, uv);
			}

			mesh.uv = p;

			// Recorded after GeneratePolygon has shifted the transform to the centroid.
			StartLocalPosition = transform.localPosition;

			// For polygons built with a centre, the last build point is the centre. It is dropped
			// only after mesh.uv is set, so the UV count still matches the vertex count, and the
			// edges follow only the outline.
			if (isPolygon)
				buildPoints.RemoveAt(buildPoints.Count - 1);

			var pointsCount = buildPoints.Count;
			for (int i = 0; i < pointsCount; i++)
			{
				// The modulo closes the loop, so the last point joins back to the first.
				var edge = new Edge(buildPoints[i] + transform.localPosition, buildPoints[(i + 1) % pointsCount] + transform.localPosition);
				edges.Add(edge);
			}

			gameObject.name = string.Format("{0}_{1}_(v:{2}, pl:{3})", ParentIndex, gameObject.name, mesh.vertexCount, isPolygon);

			if (shapeList != null)
				shapeList.Add(this);

			SetMaterial();
			// Sends the UV bounds as min x, min y, width, height. Bounds of (0.2, 0.4) to (0.5,
			// 0.6) become (0.2, 0.4, 0.3, 0.2).
			MaterialPropertyBlock.SetVector("_UVInfo", new Vector4(uv0.x, uv0.y, uv1.x - uv0.x, uv1.y - uv0.y));
			meshRenderer.SetPropertyBlock(MaterialPropertyBlock);

			// OnMouseDown only fires with a collider, so this is what makes the piece clickable.
			MeshCollider collider = gameObject.AddComponent<MeshCollider>();
			collider.sharedMesh = mesh;
		}

		public void SetMaterial()
		{
			meshRenderer.sharedMaterial = grid.ShapeMaterial;
		}

		/// <summary>
		/// Reapplies the renderer's current block with its _MainTex, then swaps the shared
		/// material. The cached MaterialPropertyBlock field is not touched.
		/// </summary>
		public void SetMaterial(Material mat)
		{
			MaterialPropertyBlock newPBlock = new MaterialPropertyBlock();
			meshRenderer.GetPropertyBlock(newPBlock);
			var tex = newPBlock.GetTexture("_MainTex");
			newPBlock.SetTexture("_MainTex", tex);

			meshRenderer.SetPropertyBlock(newPBlock);

			meshRenderer.sharedMaterial = mat;
		}

		/// <summary>
		/// changingImage blocks new clicks until EndChangingImage runs. Each sequence targets
		/// gameObject so OnDestroy can kill it.
		/// </summary>
		private void OnMouseDown()
		{
			if (!Interactable)
				return;

			if (changingImage)
				return;

			if (!grid.MenuGame.GameRunning)
				return;

			audioSource.clip = grid.changeAudio;
			audioSource.Play();

			BeginChangeImage();

			// Clicks triggered through FromNeighbor are not counted.
			if (!fromNeighbor)
				grid.IncNumberOfClicks();

			grid.OnShapeMouseDown(this);

			switch (grid.changeMode)
			{
				case ChangeMode.change:
					ChangeImage();
					EndChangingImage();
					break;
				case ChangeMode.scale:
					var time = grid.ImageChangeTime * 0.5f;
					var seq = DOTween.Sequence().SetTarget(gameObject);
					// The first half shrinks the piece and swaps the image at the midpoint; the
					// second half restores the scale and clears changingImage.
					seq.Append(transform.DOScale(new Vector3(0.01f, 0.01f, 0.01f), time).OnComplete(ChangeImage));
					seq.Append(transform.DOScale(Vector3.one, time).OnComplete(EndChangingImage));
					break;
				case ChangeMode.scaleHorizontally:
					var time1 = grid.ImageChangeTime * 0.5f;
					var seq1 = DOTween.Sequence().SetTarget(gameObject);
					seq1.Append(transform.DOScale(new Vector3(0.01f, 1f, 1f), time1).OnComplete(ChangeImage));
					seq1.Append(transform.DOScale(Vector3.one, time1).OnComplete(EndChangingImage));
					break;
				case ChangeMode.scaleVertically:
					var time2 = grid.ImageChangeTime * 0.5f;
					var seq2 = DOTween.Sequence().SetTarget(gameObject);
					seq2.Append(transform.DOScale(new Vector3(1f, 0.01f, 1f), time2).OnComplete(ChangeImage));
					seq2.Append(transform.DOScale(Vector3.one, time2).OnComplete(EndChangingImage));
					break;
				case ChangeMode.alpha:
					var time3 = grid.ImageChangeTime * 0.5f;
					var seq3 = DOTween.Sequence().SetTarget(gameObject);
					// The tween getter returns a constant, so the fade always runs 1 to 0, then 0
					// to 1, whatever the current alpha.
					seq3.Append(DOTween.To(() => { return 1f; }, (a) =>
					{
						SetAlpha(a);
					}, 0f, time3).SetEase(grid.ease).OnComplete(ChangeImage));

					seq3.Append(DOTween.To(() => { return 0f; }, (a) =>
					{
						SetAlpha(a);
					}, 1f, time3).SetEase(grid.ease).OnComplete(EndChangingImage));
					break;
				// Covers ChangeMode.none and any other value: the lock is released without
				// changing the image.
				default:
					EndChangingImage();
					break;
			}
		}

		private void SetShaderRatio(float r)
		{
			MaterialPropertyBlock.SetFloat("_Ratio", r);
			meshRenderer.SetPropertyBlock(MaterialPropertyBlock);
		}

		public void SetAlpha(float a)
		{
			MaterialPropertyBlock.SetFloat("_Alpha", a);
			meshRenderer.SetPropertyBlock(MaterialPropertyBlock);
		}

		public Tweener AnimateAlpha(float from, float to, float time, float delay, TweenCallback onDone = null)
		{
			// Starts from the given value rather than the current alpha; the tween is not targeted
			// at gameObject.
			return DOTween.To(() => { return from; }, (a) =>
			{
				SetAlpha(a);
			}, to, time).SetDelay(delay).OnComplete(onDone);
		}

		private bool changingImage;
		private void BeginChangeImage()
		{
			changingImage = true;
		}

		private void EndChangingImage()
		{
			changingImage = false;
		}

		public void ChangeImageTo(int index)
		{
			// Starts from the image before index and lets ChangeImage ask the grid for the next
			// texture from there.
			CurrentImage = index - 1;
			ChangeImage();
		}

		private bool fromNeighbor;
		public void FromNeighbor(int index)
		{
			// The flag only covers the synchronous part of OnMouseDown; in animated modes
			// ChangeImage runs after it has already been reset.
			fromNeighbor = true;

			CurrentImage = index - 1;

			OnMouseDown();
			fromNeighbor = false;
		}

		public void ChangeImage()
		{
			int pCurrentImage = CurrentImage;
			int newImage = CurrentImage;
			var newTexture = grid.GetNextTexture(CurrentImage, out newImage);
			// CurrentImage is updated even when no texture comes back, and in that case the grid
			// is not notified.
			CurrentImage = newImage;
			if (newTexture == null)
				return;

			MaterialPropertyBlock.SetTexture("_MainTex", newTexture);
			meshRenderer.SetPropertyBlock(MaterialPropertyBlock);

			fromNeighbor = false;

			grid.OnImageChange(pCurrentImage, CurrentImage);
		}

		/// <summary>
		/// Requires a set grid and at least one point; an empty list divides by zero.
		/// </summary>
		protected void GeneratePolygon(List<Shape> shapeList, List<Vector3> points, bool useLocalZero = true, bool checkInGrid = false, bool addCenterPoint = true)
		{
			// Marks the last build point as the centre; a rebuild after a corner was added has none.
			isPolygon = addCenterPoint;

			buildPoints = new List<Vector3>(points);

			Vector3 center = Vector3.zero;
			for (int i = 0; i < buildPoints.Count; i++)
			{
				center += buildPoints[i];
			}

			center /= buildPoints.Count;

			for (int i = 0; i < buildPoints.Count; i++)
			{
				buildPoints[i] -= center;
			}

			// sort by angle
			if (grid.gridType != Grid.GridType.rectLightnings)
				buildPoints = SortByAngle(buildPoints);

			// Moving the transform by the centroid keeps the outline in place after the points
			// were centred.
			transform.localPosition += center;

			if (checkInGrid)
			{
				if (CheckIntersectionPolygon(shapeList, false))
					return;
			}

			if (addCenterPoint)
			{
				if (useLocalZero)
					buildPoints.Add(Vector3.zero);
				else
					buildPoints.Add(center);
			}

			Mesh mesh = CreateMesh();
			mesh.SetVertices(buildPoints);

			// Fans from the last vertex using points.Count. With four points and a centre at index
			// 4, the triangles are (0,1,4), (1,2,4), (2,3,4) and (3,0,4). Without a centre the
			// last index is 3, so two of the four triangles are degenerate.
			int[] triangles = new int[points.Count * 3];
			for (int i = 0; i < points.Count; i++)
			{
				triangles[3 * i] = i;
				triangles[3 * i + 1] = (i + 1) % points.Count;
				triangles[3 * i + 2] = buildPoints.Count - 1;
			}
			mesh.triangles = triangles;

			SetGenerics(shapeList, mesh);
		}

		/// <summary>
		/// Only pieces from different parents can be adjacent, and both need a parent index other
		/// than -1; edges must match by Edge.Equals.
		/// </summary>
		public bool HasAdjacentEdge(Shape shape)
		{
			if (ReferenceEquals(shape, null))
				return false;

			if (!shape.gameObject.activeSelf)
				return false;

			if (ParentIndex == -1)
				return false;

			if (shape.ParentIndex == -1)
				return false;

			if (ParentIndex == shape.ParentIndex)
				return false;

			for (int i = 0; i < edges.Count; i++)
			{
				for (int j = 0; j < shape.edges.Count; j++)
				{
					if (edges[i].Equals(shape.edges[j]))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Unlike HasAdjacentEdge, this applies no parent or active checks.
		/// </summary>
		public bool EdgeLiesOn(Shape shape)
		{
			if (ReferenceEquals(shape, null))
				return false;

			for (int i = 0; i < edges.Count; i++)
			{
				for (int j = 0; j < shape.edges.Count; j++)
				{
					if (edges[i].LiesOn(shape.edges[j]))
					{
						return true;
					}
				}
			}
			return false;
		}

		public void AddNeighbor(Shape shape)
		{
			if (!neighbors.Contains(shape))
				neighbors.Add(shape);
		}

		public bool IsNeighbor(Shape shape)
		{
			return neighbors.Contains(shape);
		}

		/// <summary>
		/// Neighbours whose ShapeIndex is in notInList are skipped. The final x sort decides the
		/// result: lowRight true returns the smallest world x and false the largest.
		/// </summary>
		public Shape GetPathNeighbor(List<int> notInList, bool lowRight)
		{
			if (neighbors.Count == 0)
				return null;

			var temp = new List<Shape>();
			for (int i = 0; i < neighbors.Count; i++)
			{
				if (notInList.Contains(neighbors[i].ShapeIndex))
					continue;

				temp.Add(neighbors[i]);
			}

			if (temp.Count == 0)
				return null;

			temp.Sort(delegate (Shape f, Shape s)
			{
				var up = f.transform.position;
				return up.y.CompareTo(s.transform.position.y);
			});

			if (lowRight)
			{
				temp.Sort(delegate (Shape f, Shape s)
				{
					var up = f.transform.position;
					return up.x.CompareTo(s.transform.position.x);
				});
			}
			else
			{
				temp.Sort(delegate (Shape f, Shape s)
				{
					var up = s.transform.position;
					return up.x.CompareTo(f.transform.position.x);
				});
			}

			return temp[0];
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			materialPropertyBlock = null;
			grid = null;
			audioSource = null;

			// Passing false kills this object's tweens without running their completion callbacks.
			DOTween.Kill(gameObject, false);
		}
	}
}
