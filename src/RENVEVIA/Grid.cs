/*
 * Splits the image area into shapes (rectangle tiles, hexagon rings or Voronoi cells), deals the
 * level's images out to them, keeps a per-image count of shapes, and animates how the shapes
 * appear and how the image is revealed at the end. PrepareGrid loads textures and materials,
 * copies the level and grid config into fields, calls Generate and then hides the object. Show
 * runs the chosen entry animation, ActivateGrid makes the shapes tappable or schedules their
 * one-by-one appearance, GameOver closes the gaps and switches to the basic material, and
 * KillMyself fades the grid out and destroys it. The shapes list, the orderList walk order and the
 * imagesInfo counts are shared state, and PrepareGrid must run first because the later steps read
 * configGrid, imagesInfo and MenuGame.
 */
namespace RENVEVIA
{
    using DG.Tweening;
    using Delaunay.Geo;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Owns every generated Shape and the counters derived from them, and forwards taps and image
    /// changes to MenuGame and GameController.
    /// </summary>
    public class Grid : MonoBehaviourGC
    {
        public enum GridMode
        {
            clear,
            moveHorizontalRight,
            none,
            after
        }

        /// <summary>
        /// Generate maps voronoi and voronoiTriangles to GenerateVoronoi, hexagon to
        /// GenerateHexagon, and each rect value to the RectangleGenerator.RectangleMode of matching
        /// name.
        /// </summary>
        public enum GridType
        {
            rectangles,
            rectTriangle,
            rectTrianglesN,
            rectEyes,
            rectEyesSkew,
            rectEyesRhombus,
            rectEyeTiles,
            rectLightnings,
            rectTiles,
            rectTilesRatio,
            rectTiles3,
            rectTrapezoids,
            rectWafles,
            rectStars,
            rectHexagons,
            rectOctagons,
            rectCrosses,
            rectStripes,
            rectShurikens,
            rectGems,
            rectEnvelopes,
            rectDiamonds,
            voronoi,
            voronoiTriangles,
            hexagon
        }

        /// <summary>
        /// imageIndex puts one image on every shape, and random spreads the images evenly over the
        /// shapes; Generate handles both.
        /// </summary>
        public enum ImageStartMode
        {
            imageIndex,
            random
        }

        /// <summary>
        /// In this class only firefly is checked: PrepareGrid sets fireflyMode from it, which turns
        /// on the moving light in Update and OnShapeMouseDown.
        /// </summary>
        public enum Mode
        {
            basic,
            random,
            path,
            colorInvert,
            dotCircles,
            twist,
            emboss,
            sobel,
            halftone,
            movingCircles,
            ghosts,
            lights,
            colorGray,
            lightCones,
            blink,
            firefly
        }

        /// <summary>
        /// Vertex record used while merging two shapes in DoCheckUnions; point is relative to the
        /// merged shape's center and angle is its atan2 around that center.
        /// </summary>
        public struct Point
        {
            public float angle;
            public Vector3 point;
        }

        /// <summary>
        /// Selects the entry animation in SetToStartPosition; a mode config's OverrideShowMode of
        /// none means the grid keeps its own show mode.
        /// </summary>
        public enum ShowMode
        {
            none = -1,
            random,
            normal,
            hidden,
            alpha,
            alphaRandomDelay,
            alphaFromLeft,
            alphaFromBottom,
            alphaFromBottomLeft,
            alphaFromCenter,
            scaleGrid,
            scaleShapes,
            scaleShapesAndMove,
            fallRandom,
            toCenter,
            toCenter2,
            toCenter3,
            pathAlpha,
            pathScale,
            path
        }

        /// <summary>
        /// Applied to every shape by SetBasicMaterial once the final reveal in SetToNormalImage has
        /// finished moving the shapes.
        /// </summary>
        private Material BasicMaterial;
        [Space]
        public ImageStartMode imageStartMode = ImageStartMode.random;
        public int imageStartIndex;
        [Space]
        public ShowMode showMode = ShowMode.normal;
        [Space]
        public GridMode gridMode;
        [Space]
        public GridType gridType;
        [Space]
        public Shape.ChangeMode changeMode = Shape.ChangeMode.scale;
        public Ease ease = Ease.Linear;
        public float MoveSpeed = 1;
        /// <summary>
        /// Passed to the rectangle and hexagon generators; GenerateHexagon also uses it as the
        /// column count across the width and as the number of rings around the center hexagon.
        /// </summary>
        public int N = 4;
        [Space]
        public float value = 0.5f;
        /// <summary>
        /// During play shapes sit at StartLocalPosition times (1 + startScale), which opens gaps
        /// between them; with 0.03 a shape at (10, 0) sits at (10.3, 0), and SetToNormalImage pulls
        /// it back to scale 1.
        /// </summary>
        public float startScale = 0.03f;
        [Space]
        public Shape.FlipMode flipMode;
        public bool flipInGrid;
        [Space]
        public HexagonGenerator.HexagonMode hexagonMode;
        public TriangleGenerator.TriangleMode triangleMode;
        /// <summary>
        /// Number of DoCheckUnions passes in UnionNeighborShapes; a second pass can merge shapes
        /// that were already merged once.
        /// </summary>
        [Range(1, 2)]
        public int unionPasses = 1;
        public bool checkBorders;
        [Space]
        public bool checkUnions;
        [Space]
        public int partsX = 2;
        public int partsY = 1;
        /// <summary>
        /// Starts from the grid config and is reduced in PrepareGrid for later levels.
        /// </summary>
        public float ImageChangeTime { get; private set; } = 0.25f;
        public Material ShapeMaterial { get; private set; }

        public int ShapesCount => shapes.Count;

        public int NumberOfImages { get; private set; }

        public MenuGame MenuGame { get; private set; }
        private List<Texture2D> textures;
        /// <summary>
        /// Set only for the random and path show modes in ActivateGrid; Pause stops and resumes it
        /// and OnDestroy kills it.
        /// </summary>
        private Sequence showSequence;
        /// <summary>
        /// Indexed by image: each entry is how many shapes currently show that image. It is sized
        /// to NumberOfImages in Generate and updated by OnImageChange.
        /// </summary>
        private List<int> imagesInfo;

        private ConfigLevel configLevel;
        private ConfigGrid configGrid;

        private float outLineSize;

        private List<Shape> shapes = new List<Shape>();
        /// <summary>
        /// Shape indices in walk order. DoSetPathOrder builds it, the path show modes read it, and
        /// ShowNextShape consumes it by removing one entry per call.
        /// </summary>
        private List<int> orderList = new List<int>();

        private bool fireflyMode;

        [HideInInspector] public AudioClip changeAudio;

        /// <summary>
        /// In firefly mode this moves the light center toward the last tapped point at lightSpeed
        /// per second, in 0..1 image space, and writes it to the shared shape material every frame;
        /// at 0.85, crossing the full width takes about 1.2 s.
        /// </summary>
        private void Update()
        {
            if (fireflyMode)
                if (shapes.Count > 0)
                {
                    actualCenter = Vector2.MoveTowards(actualCenter, followCenter, lightSpeed * Time.deltaTime);
                    ShapeMaterial.SetVector("_LightCenter", new Vector4(actualCenter.x, actualCenter.y, 0, 0));
                }
        }

        /// <summary>
        /// Every tap is forwarded to MenuGame; in firefly mode it first retargets the light.
        /// </summary>
        public void OnShapeMouseDown(Shape shape)
        {
            if (fireflyMode)
            {
                var localPosition = shape.transform.localPosition;
                // Maps the shape's local position to -1..1 across the image, and the next steps
                // remap it to 0..1: x = ImageHalfSizeX gives 1, then 0.5, then 1; the center gives
                // 0.5 and the left edge gives 0.
                var point = new Vector2(localPosition.x / GameController.ImageHalfSizeX, localPosition.y / GameController.ImageHalfSizeY);

                point *= 0.5f;
                point.x += 0.5f;
                point.y += 0.5f;

                followCenter = point;
            }

            MenuGame.OnShapeMouseDown(shape);
        }

        /// <summary>
        /// Must run before Show, ActivateGrid or GameOver. imagesInfo has to exist before Generate
        /// is called, and the object is left inactive so nothing appears until Show.
        /// </summary>
        public void PrepareGrid(MenuGame mnGame, ConfigLevel clLevel)
        {
            MenuGame = mnGame;

            configLevel = clLevel;
            configGrid = clLevel.Grid;

            changeAudio = mnGame.changeAudio;

            fireflyMode = clLevel.GetModeConfig().Mode == Mode.firefly;

            var info = MainToolbox.Instance.ConfigMain.GetImageSet(mnGame.ConfigImages.ImageSet);
            // Release textures
            textures?.ClearItems();

            // Load textures
            textures = new List<Texture2D>();

            // Each texture path is "Images/<set>/<name>"; a name that does not load still adds a
            // null entry, so NumberOfImages always equals info.Count.
            var resourceName = string.Format("Images/{0}/", mnGame.ConfigImages.ImageSet);
            for (int i = 0; i < info.Count; i++)
            {
                var tex2D = Resources.Load<Texture2D>(resourceName + info[i]);
                textures.Add(tex2D);
            }

            NumberOfImages = textures.Count;
            // This sets only the capacity; Generate appends one zero per image.
            imagesInfo = new List<int>(NumberOfImages);

            // Set materials
            var sName = mnGame.ConfigImages.Material;
            BasicMaterial = Resources.Load("Materials/Shape/BasicNoOutline", typeof(Material)) as Material;
            ShapeMaterial = Resources.Load(string.Format("Materials/Shape/{0}", sName), typeof(Material)) as Material;

            // Generate shapes
            gridType = configGrid.GridType;
            hexagonMode = configGrid.HexagonMode;
            triangleMode = configGrid.TriangleMode;
            partsX = configGrid.PartsX;
            partsY = configGrid.PartsY;
            N = configGrid.N;

            var modeConfig = clLevel.GetModeConfig();

            imageStartMode = configGrid.ImageStartMode;
            imageStartIndex = configGrid.ImageStartIndex;
            ImageChangeTime = configGrid.ImageChangeTime;
            // make images faster in higher levels
            var levelIndex = configLevel.ConfigImages.GetLevelIndex(configLevel);
            // Later levels change images faster. With level index 5 of 10 levels, 5 / 10 * 0.08 =
            // 0.04, so 0.25 becomes 0.21. The float cast keeps the ratio from being truncated to 0
            // by integer division.
            ImageChangeTime -= (float)levelIndex / configLevel.ConfigImages.Levels.Count * 0.08f;

            flipMode = configGrid.Shape.FlipMode;
            // Any flip mode other than none makes GenerateRect alternate flipping cell by cell in
            // a checkerboard.
            flipInGrid = flipMode != Shape.FlipMode.none;
            changeMode = configGrid.Shape.ChangeMode;

            startScale = configGrid.StartScale;
            showMode = configGrid.ShowMode;
            // A mode config can replace the grid's show mode; none keeps the grid value.
            if (modeConfig.OverrideShowMode != ShowMode.none)
                showMode = modeConfig.OverrideShowMode;

            checkBorders = configGrid.CheckBorders;
            checkUnions = configGrid.CheckUnions;

            Generate(gridType, N, false);

            // LOG ANALYTICS
            MainToolbox.Instance.Analytics.LogEvent(Analytics.Category.Game, Analytics.Action.grid, gridType.ToString());

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Does nothing unless the game is running, which also mutes the outline fade tween in
        /// SetToNormalImage after play ends.
        /// </summary>
        private void SetOutlineColor(Color color)
        {
            if (!MenuGame.GameRunning) return;

            for (int i = 0; i < shapes.Count; i++)
            {
                shapes[i].SetOutlineColor(color);
            }
        }

        /// <summary>
        /// Shapes already showing selectedIndex keep the normal outline and a black helper color;
        /// all others get the highlight outline and the highlight at 15%, alpha included, so
        /// (1,0,0,1) becomes (0.15,0,0,0.15). It returns true when at least one shape does not show
        /// selectedIndex, and false when the game is not running, all shapes match, or there are no
        /// shapes.
        /// </summary>
        public bool SetOutlineColor(Color colorHighlighted, int selectedIndex)
        {
            if (!MenuGame.GameRunning) return false;

            var ret = false;
            var dimmColor = colorHighlighted * 0.15f;
            for (int i = 0; i < shapes.Count; i++)
            {
                var isRight = shapes[i].CurrentImage == selectedIndex;
                shapes[i].SetOutlineColor(isRight ? outlineColor : colorHighlighted);
                shapes[i].SetColor("_FindHelperColor", isRight ? Color.black : dimmColor);
                if (!isRight) ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Generate replaces this with the mode config's OverrideOutlineColor unless that override
        /// is black.
        /// </summary>
        public Color outlineColor = new Color(0.8f, 0.8f, 0.8f, 1);
        /// <summary>
        /// Both centers are in 0..1 image coordinates; Update moves actualCenter toward
        /// followCenter, and OnShapeMouseDown sets followCenter.
        /// </summary>
        private Vector2 actualCenter = new Vector2(0.5f, 0.5f);
        private Vector2 followCenter = new Vector2(0.5f, 0.5f);
        private float lightSpeed = 0.85f;

        public void Show(TweenCallback doneCallback)
        {
            gameObject.SetActive(true);
            SetToStartPosition(doneCallback);
        }

        /// <summary>
        /// Interaction is switched off first so no taps land during the 0.5 s fade, and the object
        /// is destroyed only when the fade completes.
        /// </summary>
        public void KillMyself()
        {
            DeactivateGrid();
            HideWithAlpha(0.5f, DoKillMyself);
        }

        private void DoKillMyself()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Every fade is inserted at time 0, so all shapes fade together and doneCallback runs when
        /// the sequence completes.
        /// </summary>
        public void HideWithAlpha(float time, TweenCallback doneCallback)
        {
            var sequence = DOTween.Sequence();

            foreach (var shape in shapes)
            {
                sequence.Insert(0, shape.AnimateAlpha(1, 0, time, 0));
            }

            sequence.OnComplete(doneCallback);
        }

        /// <summary>
        /// Cycles through the loaded textures: with 3 images, index 2 gives 0. Before textures are
        /// loaded it returns null and leaves newIndex equal to currentIndex. Once textures is set,
        /// NumberOfImages must be non-zero for the modulo.
        /// </summary>
        public Texture2D GetNextTexture(int currentIndex, out int newIndex)
        {
            newIndex = currentIndex;
            if (textures == null) return null;
            newIndex = (currentIndex + 1) % NumberOfImages;
            return textures[newIndex];
        }

        /// <summary>
        /// Every branch moves the shapes to StartLocalPosition scaled by (1 + startScale) about the
        /// grid origin, either at once or by tween. doneCallback fires when the branch's animation
        /// completes.
        /// </summary>
        private void SetToStartPosition(TweenCallback doneCallback)
        {
            var animTime = 1f;
            var toValue = 1 + startScale;

            // Uniform scale about the origin, so MultiplyPoint pushes each shape outward along its
            // own direction from the center.
            var mat = Matrix4x4.Scale(new Vector3(toValue, toValue, toValue));

            var hX = GameController.ImageHalfSizeX;
            var hY = GameController.ImageHalfSizeY;

            // The squared half-diagonal and the half-diagonal of the image; with hX = 4 and hY = 3
            // these are 25 and 5.
            var halfLengthSqr = hX * hX + hY * hY;
            var halfLength = Mathf.Sqrt(hX * hX + hY * hY);
            var bottomLeftPoint = new Vector3(-hX, -hY, 0);

            switch (showMode)
            {
                // Only one shape appears here, with no delay, and doneCallback rides on its
                // sequence; ActivateGrid shows the rest. With an empty orderList, ShowNextShape
                // returns null and doneCallback is not invoked.
                case (ShowMode.random):
                case (ShowMode.path):
                    for (int i = 0; i < shapes.Count; i++)
                    {
                        shapes[i].transform.localPosition = mat.MultiplyPoint(shapes[i].StartLocalPosition);
                    }
                    ShowNextShape(showMode == ShowMode.random, 0, doneCallback);
                    break;
                // Shapes start at their generated positions and spread out from scale 1 to 1 +
                // startScale over one second after the configured delay.
                case (ShowMode.normal):
                    for (int i = 0; i < shapes.Count; i++)
                    {
                        shapes[i].gameObject.SetActive(true);
                    }
                    DOTween.To(() => 1, SetShapeToPosition, 1 + startScale, animTime).SetDelay(configGrid.StartScaleDelay).OnComplete(doneCallback);
                    break;
                case (ShowMode.alpha):
                case ShowMode.alphaRandomDelay:
                    var sequence1 = DOTween.Sequence();
                    for (int i = 0; i < shapes.Count; i++)
                    {
                        shapes[i].transform.localPosition = mat.MultiplyPoint(shapes[i].StartLocalPosition);
                        shapes[i].SetAlpha(0);
                        shapes[i].gameObject.SetActive(true);
                        // alphaRandomDelay staggers each fade by up to 0.2 s; plain alpha starts
                        // every shape at once.
                        var delay = showMode == ShowMode.alphaRandomDelay ? UnityEngine.Random.Range(0f, 0.2f) : 0f;
                        sequence1.Insert(0, shapes[i].AnimateAlpha(0, 1, animTime, delay));
                    }
                    sequence1.OnComplete(doneCallback);
                    break;
                case (ShowMode.alphaFromLeft):
                case (ShowMode.alphaFromBottom):
                case (ShowMode.alphaFromBottomLeft):
                case (ShowMode.alphaFromCenter):
                    var sequence2 = DOTween.Sequence();
                    for (int i = 0; i < shapes.Count; i++)
                    {
                        shapes[i].transform.localPosition = mat.MultiplyPoint(shapes[i].StartLocalPosition);
                        shapes[i].SetAlpha(0);
                        shapes[i].gameObject.SetActive(true);

                        var delay = 0f;

                        switch (showMode)
                        {
                            // The delay grows across the image. Positions go from -hX to +hX, so
                            // this value ranges from 0 at the left (bottom) edge to 1 at the
                            // right (top) one, and the 0.01 added below is the smallest delay.
                            case ShowMode.alphaFromLeft: delay = (shapes[i].transform.localPosition.x + hX) / GameController.ImageSizeX; break;
                            case ShowMode.alphaFromBottom: delay = (shapes[i].transform.localPosition.y + hY) / GameController.ImageSizeY; break;
                            // Squared distance from the bottom-left corner over twice the squared
                            // half-diagonal; with hX = 4 and hY = 3, the far corner (8,6 away,
                            // 100) gets 100 / 50 = 2 and the center gets 25 / 50 = 0.5.
                            case ShowMode.alphaFromBottomLeft: delay = (shapes[i].transform.localPosition - bottomLeftPoint).sqrMagnitude / (2 * halfLengthSqr); break;
                            // Squared distance from the center over the squared half-diagonal, so
                            // the center fades first (about 0) and the corners last (about 1).
                            case ShowMode.alphaFromCenter: delay = shapes[i].transform.localPosition.sqrMagnitude / halfLengthSqr; break;
                        }

                        delay += 0.01f;

                        sequence2.Insert(0, shapes[i].AnimateAlpha(0, 1, animTime, delay));
                    }
                    sequence2.OnComplete(doneCallback);
                    break;
                // The whole grid object grows from zero with a bounce while the shapes already sit
                // at their spread positions.
                case (ShowMode.scaleGrid):
                    for (int i = 0; i < shapes.Count; i++)
                    {
                        shapes[i].transform.localPosition = mat.MultiplyPoint(shapes[i].StartLocalPosition);
                        shapes[i].gameObject.SetActive(true);
                    }
                    transform.localScale = Vector3.zero;
                    transform.DOScale(Vector3.one, animTime).SetDelay(configGrid.StartScaleDelay).SetEase(Ease.OutBounce).OnComplete(doneCallback);
                    break;
                case (ShowMode.scaleShapes):
                    var sequence3 = DOTween.Sequence();
                    // sMax is the largest distance of any shape from the grid center, read before
                    // the shapes are moved.
                    var sMax = float.NegativeInfinity;
                    for (int i = 0; i < shapes.Count; i++)
                    {
                        var maxSize = shapes[i].transform.localPosition.magnitude;
                        if (maxSize > sMax) sMax = maxSize;
                    }
                    for (int i = 0; i < shapes.Count; i++)
                    {
                        var pos = mat.MultiplyPoint(shapes[i].StartLocalPosition);
                        // Shapes grow over animTime times their relative distance, floored at 0.1:
                        // a shape at half the largest distance finishes in 0.5 s, and one at the
                        // center in 0.1 s.
                        var scale = shapes[i].transform.localPosition.magnitude / sMax;
                        if (scale < 0.1f) scale = 0.1f;
                        pos.z = scale;

                        shapes[i].transform.localPosition = pos;
                        shapes[i].transform.localScale = Vector3.zero;
                        shapes[i].gameObject.SetActive(true);

                        sequence3.Insert(0, shapes[i].transform.DOScale(Vector3.one, animTime * scale)
                            .SetDelay(configGrid.StartScaleDelay));
                    }
                    sequence3.OnComplete(doneCallback);
                    break;
                // Each shape starts at the grid origin with zero scale, then grows with an
                // overshoot while it moves out toward its spread position; both take animTime
                // times its relative distance.
                case ShowMode.scaleShapesAndMove:
                    var sequence4 = DOTween.Sequence();
                    var sMax2 = float.NegativeInfinity;
                    for (int i = 0; i < shapes.Count; i++)
                    {
                        var maxSize = shapes[i].transform.localPosition.magnitude;
                        if (maxSize > sMax2) sMax2 = maxSize;
                    }
                    for (int i = 0; i < shapes.Count; i++)
                    {
                        var scale = shapes[i].transform.localPosition.magnitude / sMax2;
                        if (scale < 0.1f) scale = 0.1f;

                        var pos = mat.MultiplyPoint(shapes[i].StartLocalPosition);
                        shapes[i].transform.localPosition = Vector3.zero;
                        shapes[i].transform.localScale = Vector3.zero;

                        shapes[i].gameObject.SetActive(true);

                        var animTime2 = animTime * scale;
                        pos.z = scale;
                        var seq = DOTween.Sequence();
                        seq.Append(shapes[i].transform.DOScale(Vector3.one, animTime2).SetEase(Ease.OutBack));
                        seq.Join(shapes[i].transform.DOMove(pos, animTime2, false));
                        seq.SetDelay(configGrid.StartScaleDelay);
                        sequence4.Insert(0, seq);
                    }
                    sequence4.OnComplete(doneCallback);
                    break;
                case (ShowMode.hidden):
                    // Nothing is shown yet: ActivateGrid shows the shapes when play starts.
                    SetShapeToPosition(toValue);
                    doneCallback?.Invoke();
                    break;
                // Every shape slides from an off-image start to its spread position over one
                // second after the configured delay, plus the random extra delay of fallRandom.
                case (ShowMode.fallRandom):
                case (ShowMode.toCenter):
                case (ShowMode.toCenter2):
                case (ShowMode.toCenter3):
                    var sequence5 = DOTween.Sequence();
                    for (int i = 0; i < shapes.Count; i++)
                    {
                        var targetPos = mat.MultiplyPoint(shapes[i].StartLocalPosition);
                        var delay = 0f;
                        var startPos = shapes[i].transform.localPosition;

                        switch (showMode)
                        {
                            case ShowMode.fallRandom:
                                delay = UnityEngine.Random.Range(0.1f, 0.4f);
                                // fallRandom keeps x and starts from a full image height above the
                                // center, which is half an image above the top edge.
                                startPos.y = hY * 2;
                                break;
                            case ShowMode.toCenter:
                                // toCenter starts along the shape's own direction at twice the
                                // half-diagonal, outside the image; toCenter2 starts on the
                                // opposite side, so shapes pass through the middle.
                                startPos = shapes[i].transform.localPosition.normalized * (halfLength * 2);
                                break;
                            case ShowMode.toCenter2:
                                startPos = shapes[i].transform.localPosition.normalized * (-halfLength * 2);
                                break;
                            case ShowMode.toCenter3:
                                // toCenter3 starts at the outer corner of the shape's quadrant: a
                                // shape at (1, -2) starts at (+2·halfLength, -2·halfLength).
                                var point = shapes[i].transform.localPosition.normalized;
                                startPos.x = Mathf.Sign(point.x) * (halfLength * 2);
                                startPos.y = Mathf.Sign(point.y) * (halfLength * 2);
                                break;
                        }

                        shapes[i].transform.localPosition = startPos;
                        sequence5.Insert(0, shapes[i].transform.DOMove(targetPos, animTime).SetDelay(configGrid.StartScaleDelay + delay));
                        shapes[i].gameObject.SetActive(true);
                    }
                    sequence5.OnComplete(doneCallback);
                    break;
                case (ShowMode.pathAlpha):
                    var sequence6 = DOTween.Sequence();
                    // Each shape fades over animTime / count and starts i slots later, so the
                    // whole path takes about one second; with 20 shapes each fade lasts 0.05 s and
                    // the last one starts at 0.95 s.
                    var pathAlpha = animTime / orderList.Count;
                    for (int i = 0; i < orderList.Count; i++)
                    {
                        var item = shapes[orderList[i]];
                        item.transform.localPosition = mat.MultiplyPoint(item.StartLocalPosition);
                        item.SetAlpha(0);
                        sequence6.Insert(0, item.AnimateAlpha(0, 1, pathAlpha, configGrid.StartScaleDelay + i * pathAlpha));
                        item.gameObject.SetActive(true);
                    }
                    sequence6.OnComplete(doneCallback);
                    break;
                case (ShowMode.pathScale):
                    var sequence7 = DOTween.Sequence();
                    // Same staggering as pathAlpha, but each shape grows from zero with an
                    // overshoot instead of fading.
                    var pathScale = animTime / orderList.Count;
                    for (int i = 0; i < orderList.Count; i++)
                    {
                        var item = shapes[orderList[i]];
                        item.transform.localPosition = mat.MultiplyPoint(item.StartLocalPosition);
                        item.transform.localScale = Vector3.zero;
                        sequence7.Insert(0, item.transform.DOScale(Vector3.one, pathScale).SetEase(Ease.OutBack)
                            .SetDelay(configGrid.StartScaleDelay + i * pathScale));
                        item.gameObject.SetActive(true);
                    }
                    sequence7.OnComplete(doneCallback);
                    break;
            }
        }

        /// <summary>
        /// Both tweens run in parallel over animationTime: the green outline fades from alpha 1 to
        /// 0 while the shapes close their gaps from 1 + startScale back to 1. The basic material is
        /// applied when the move ends, and doneCallback runs after both tweens.
        /// </summary>
        private void SetToNormalImage(TweenCallback doneCallback)
        {
            var animTime = MainToolbox.Instance.GameValues.animationTime;

            var sequence = DOTween.Sequence();

            sequence.Insert(0, DOTween.To(() => 1, x =>
            {
                SetOutlineColor(new Color(0, 1, 0, x));
            }, 0, animTime));

            sequence.Insert(0, DOTween.To(() => 1 + startScale, x =>
            {
                SetShapeToPosition(x);
            }, 1, animTime).OnComplete(SetBasicMaterial));

            sequence.OnComplete(doneCallback);
        }

        /// <summary>
        /// Swaps every shape to the material loaded from "Materials/Shape/BasicNoOutline" in
        /// PrepareGrid.
        /// </summary>
        private void SetBasicMaterial()
        {
            for (int i = 0; i < shapes.Count; i++)
            {
                shapes[i].SetMaterial(BasicMaterial);
            }
        }

        /// <summary> Shows the next shape in random or path order; it becomes interactable once faded in.</summary>
        /// <param name="random"> true = random order, false = path order</param>
        private Sequence ShowNextShape(bool random, float delay, TweenCallback doneCallback)
        {
            if (orderList.Count == 0)
                return null;

            int id = random ? orderList.RandomIndex() : 0;
            var shape = shapes[orderList[id]];
            orderList.RemoveAt(id);
            shape.SetAlpha(0);

            var sequence = DOTween.Sequence();
            sequence.InsertCallback(delay, shape.Activate);
            sequence.Insert(0, shape.AnimateAlpha(0, 1, 0.5f, delay, shape.SetInteractable));
            sequence.OnComplete(doneCallback);
            return sequence;
        }

        /// <summary>
        /// random and path show the remaining shapes one per second; every other mode activates all
        /// shapes and makes them interactable at once.
        /// </summary>
        public void ActivateGrid()
        {
            switch (showMode)
            {
                case ShowMode.random:
                case ShowMode.path:
                    showSequence = DOTween.Sequence();
                    // The count is taken before the loop because each ShowNextShape call removes
                    // an entry; testing orderList.Count in the loop would stop halfway, after 5 of
                    // 10 shapes.
                    int count = orderList.Count;
                    var delay = 1f;
                    for (int i = 0; i < count; i++)
                    {
                        // Shape i appears (i + 1) seconds after the sequence starts; all are
                        // inserted at 0 and differ only by their own delay, and the stored
                        // sequence lets Pause hold them.
                        showSequence.Insert(0, ShowNextShape(showMode == ShowMode.random, (i + 1) * delay, null));
                    }
                    break;
                default:
                    for (int i = 0; i < shapes.Count; i++)
                    {
                        // Only the hidden show mode still has inactive shapes here.
                        shapes[i].gameObject.SetActive(true);
                        shapes[i].SetInteractable(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Used by KillMyself before the fade-out so the shapes stop taking taps.
        /// </summary>
        public void DeactivateGrid()
        {
            for (int i = 0; i < shapes.Count; i++)
            {
                shapes[i].SetUninteractable();
            }
        }

        /// <summary>
        /// Outlines turn green and helper colors are reset before the reveal tween starts. The
        /// tutorial flag and its event are logged only the first time; the find-helper event is
        /// logged on every call.
        /// </summary>
        public void GameOver(TweenCallback doneCallback)
        {
            SetOutlineColor(Color.green);
            for (int i = 0; i < shapes.Count; i++)
            {
                shapes[i].SetColor("_FindHelperColor", Color.black);
            }

            SetToNormalImage(doneCallback);

            if (!MainToolbox.Instance.Settings.TutorialDone)
            {
                MainToolbox.Instance.Settings.TutorialDone = true;
                MainToolbox.Instance.Analytics.LogEvent(Analytics.Category.Tutorial, Analytics.Action.done, "1");
            }
            MainToolbox.Instance.Analytics.LogEvent(Analytics.Category.GameHelpers, Analytics.Action.use, "find");
        }

        /// <summary>
        /// Places every shape at StartLocalPosition times value; 1 is the generated layout. It
        /// serves as the setter for the spread and reveal tweens.
        /// </summary>
        private void SetShapeToPosition(float value)
        {
            for (int i = 0; i < shapes.Count; i++)
            {
                var scaleMatrix = Matrix4x4.Scale(new Vector3(value, value, value));
                shapes[i].transform.localPosition = scaleMatrix.MultiplyPoint(shapes[i].StartLocalPosition);
            }
        }

        public void IncNumberOfClicks()
        {
            MenuGame.IncNumberOfTaps();
        }


        /// <summary>
        /// Choose proper method to generate map.
        /// </summary>
        /// <param name="type">Grid type.</param>
        /// <param name="divideNum">Count how many times will division occur  </param>
        public void Generate(GridType type, int divideNum, bool divideToTriangles)
        {
            // One zero per image so imagesInfo can be indexed by image number.
            for (int i = 0; i < NumberOfImages; i++)
            {
                imagesInfo.Add(0);
            }

            switch (type)
            {
                case GridType.voronoi:
                    GenerateVoronoi(false);
                    break;

                case GridType.voronoiTriangles:
                    GenerateVoronoi(true);
                    break;

                case GridType.hexagon:
                    GenerateHexagon();
                    break;

                case GridType.rectangles:
                    GenerateRect(RectangleGenerator.RectangleMode.normal);
                    break;

                case GridType.rectTriangle:
                    GenerateRect(RectangleGenerator.RectangleMode.triangle);
                    break;

                case GridType.rectTrianglesN:
                    GenerateRect(RectangleGenerator.RectangleMode.triangles);
                    break;

                case GridType.rectEyes:
                    GenerateRect(RectangleGenerator.RectangleMode.eye);
                    break;

                case GridType.rectEyesSkew:
                    GenerateRect(RectangleGenerator.RectangleMode.eyeSkew);
                    break;

                case GridType.rectEyesRhombus:
                    GenerateRect(RectangleGenerator.RectangleMode.eyeRhombus);
                    break;

                case GridType.rectEyeTiles:
                    GenerateRect(RectangleGenerator.RectangleMode.eyeTiles);
                    break;

                case GridType.rectLightnings:
                    GenerateRect(RectangleGenerator.RectangleMode.lightning);
                    break;

                case GridType.rectTiles:
                    GenerateRect(RectangleGenerator.RectangleMode.tiles);
                    break;

                case GridType.rectTilesRatio:
                    GenerateRect(RectangleGenerator.RectangleMode.tileRatio);
                    break;

                case GridType.rectTiles3:
                    GenerateRect(RectangleGenerator.RectangleMode.tiles3);
                    break;

                case GridType.rectTrapezoids:
                    GenerateRect(RectangleGenerator.RectangleMode.trapezoids);
                    break;

                case GridType.rectWafles:
                    GenerateRect(RectangleGenerator.RectangleMode.waffle);
                    break;

                case GridType.rectStars:
                    GenerateRect(RectangleGenerator.RectangleMode.star);
                    break;

                case GridType.rectHexagons:
                    GenerateRect(RectangleGenerator.RectangleMode.hexagon);
                    break;

                case GridType.rectOctagons:
                    GenerateRect(RectangleGenerator.RectangleMode.octagon);
                    break;

                case GridType.rectCrosses:
                    GenerateRect(RectangleGenerator.RectangleMode.cross);
                    break;

                case GridType.rectStripes:
                    GenerateRect(RectangleGenerator.RectangleMode.stripes);
                    break;

                case GridType.rectShurikens:
                    GenerateRect(RectangleGenerator.RectangleMode.shuriken);
                    break;

                case GridType.rectGems:
                    GenerateRect(RectangleGenerator.RectangleMode.gem);
                    break;

                case GridType.rectEnvelopes:
                    GenerateRect(RectangleGenerator.RectangleMode.envelope);
                    break;

                case GridType.rectDiamonds:
                    GenerateRect(RectangleGenerator.RectangleMode.diamond);
                    break;
            }

            // Each shape gets the grid before images are assigned.
            for (int i = 0; i < shapes.Count; i++)
            {
                shapes[i].SetGrid(this);
            }

            switch (imageStartMode)
            {
                case ImageStartMode.imageIndex:
                    // An index of -1 skips the assignment; after one use the index is set to -1,
                    // so a later call does not reapply it.
                    if (imageStartIndex != -1)
                    {
                        for (int i = 0; i < shapes.Count; i++)
                        {
                            shapes[i].ChangeImageTo(imageStartIndex);
                        }
                        imageStartIndex = -1;
                    }
                    break;

                case ImageStartMode.random:
                    // Set shape image by random
                    int n = NumberOfImages;
                    int m = shapes.Count;

                    // images is a shuffled permutation of the image numbers, and colImages holds
                    // one slot per shape with value i % n. With n = 3 and m = 7 the slots are
                    // 0,1,2,0,1,2,0, so one image gets three shapes and the others two; the
                    // shuffle decides which image gets the extra.
                    List<int> images = new List<int>(n);
                    for (int i = 0; i < n; ++i)
                        images.Add(i);

                    images.Shuffle();

                    List<int> colImages = new List<int>(m);
                    for (int i = 0; i < m; ++i)
                        colImages.Add(i % n);

                    int j = 0;
                    int previous = -1;
                    while (colImages.Count > 0)
                    {
                        // Slots are drawn in random order for shapes 0, 1, 2 and so on; if the
                        // draw repeats the previous shape's image it is redrawn once, which makes
                        // such repeats less likely but does not rule them out.
                        var rIndex = colImages.RandomIndex();
                        if (images[colImages[rIndex]] == previous)
                            rIndex = colImages.RandomIndex();

                        shapes[j].ChangeImageTo(images[colImages[rIndex]]);
                        previous = images[colImages[rIndex]];
                        colImages.RemoveAt(rIndex);
                        ++j;
                    }
                    colImages.Clear();
                    colImages = null;
                    break;
            }

            // Whatever was counted during assignment is discarded; the counts are rebuilt from
            // each shape's CurrentImage in the loop below.
            for (int i = 0; i < NumberOfImages; i++)
            {
                imagesInfo[i] = 0;
            }

            outLineSize = 0.025f;
            var cfgMode = configLevel.GetModeConfig();
            // Black means the mode config sets no outline override.
            if (cfgMode.OverrideOutlineColor != Color.black)
                outlineColor = cfgMode.OverrideOutlineColor;

            for (int i = 0; i < shapes.Count; i++)
            {
                // ShapeIndex must equal the shape's position in shapes, because orderList and the
                // path search index shapes by it. All shapes stay hidden until a show mode
                // activates them.
                shapes[i].ShapeIndex = i;
                shapes[i].gameObject.SetActive(false);
                imagesInfo[shapes[i].CurrentImage]++;
                shapes[i].SetOutlineColor(outlineColor);
                shapes[i].SetColor("_FindHelperColor", Color.black);
                shapes[i].SetMaterialFloat("_Outline", outLineSize);
            }

            // CHECK TOPOLOGY
            CheckTopology();
        }

        /// <summary>
        /// Moves one count from the old image to the new one; -1 means the shape had no image
        /// before, so nothing is decremented.
        /// </summary>
        public void OnImageChange(int previousIndex, int newIndex)
        {
            if (previousIndex != -1)
                imagesInfo[previousIndex]--;

            imagesInfo[newIndex]++;

            MenuGame.RefreshInfo();
            GameController.OnImageChange(previousIndex, newIndex);
        }

        /// <summary>
        /// Returns 0 before Generate has filled the counts; otherwise the number of shapes now
        /// showing imageIndex.
        /// </summary>
        public int GetShapesDone(int imageIndex)
        {
            if (imagesInfo == null) return 0;
            if (imagesInfo.Count == 0) return 0;
            return imagesInfo[imageIndex];
        }

        public float GetPercentDone(int imageIndex)
        {
            if (imagesInfo == null) return 0;
            if (imagesInfo.Count == 0) return 0;
            // Fraction of all shapes showing the image: 6 of 24 gives 0.25; the 1f keeps the
            // division in floating point.
            return 1f * imagesInfo[imageIndex] / ShapesCount;
        }

        #region Object Creation

        /// <summary>
        /// Lays a partsX by partsY grid of cells centered on the origin and lets a
        /// RectangleGenerator fill each cell. With an even count X = 0 is skipped and the others
        /// are shifted half a cell toward 0: partsX = 4 gives X = -2,-1,1,2 and centers -1.5w,
        /// -0.5w, 0.5w, 1.5w; partsX = 3 gives -w, 0, w.
        /// </summary>
        private void GenerateRect(RectangleGenerator.RectangleMode mode)
        {
            float width = GameController.ImageSizeX / partsX;
            float height = GameController.ImageSizeY / partsY;
            int maxX = partsX / 2;
            int maxY = partsY / 2;
            int n = 0;

            int p = 0;
            for (int X = -maxX; X <= maxX; X++)
            {
                // when even - omit 0 for width
                if ((partsX % 2 == 0) & (X == 0)) continue;
                int pp = 0;
                for (int Y = -maxY; Y <= maxY; Y++)
                {
                    // when even - omit 0 for height
                    if ((partsY % 2 == 0) & (Y == 0)) continue;

                    float x = (partsX % 2 == 1) ? X * width : (X * width) - Mathf.Sign(X) * width * 0.5f;
                    float y = (partsY % 2 == 1) ? Y * height : (Y * height) - Mathf.Sign(Y) * height * 0.5f;

                    // p and pp count columns and rows actually placed; when flipInGrid is set,
                    // cells with an even p + pp use the enum's zero value and the others use
                    // flipMode, giving a checkerboard.
                    var thisFlip = flipMode;
                    if (flipInGrid)
                        thisFlip = (p + pp) % 2 == 0 ? 0 : thisFlip;

                    // n numbers the cells in creation order and is handed to each generator.
                    var genRect = new RectangleGenerator(this, n, mode, triangleMode, thisFlip);
                    genRect.GenerateShapes(gameObject, shapes, width, height, N, new Vector3(x, y, 0), value);
                    n++;
                    pp++;
                }
                p++;
            }

            if (checkUnions) UnionNeighborShapes();
        }

        /// <summary>
        /// Seeds are drawn by Poisson disc sampling at the length of a half-step vector: an 8 by 6
        /// image with partsX = 4 and partsY = 3 has steps of 2 and 2, so the minimum distance is
        /// about 1.41. Each seed's Voronoi region, clipped to the image rect, becomes one shape
        /// offset by -halfSize so the grid centers on the origin.
        /// </summary>
        private void GenerateVoronoi(bool divideToTriangles)
        {
            float width = GameController.ImageSizeX;
            float height = GameController.ImageSizeY;

            // space between shapes
            var stepX = width / partsX;
            var stepY = height / partsY;

            var minDist = new Vector2(stepX * 0.5f, stepY * 0.5f);
            var rectBound = new Rect(0, 0, width, height);
            var halfSize = new Vector2(width * 0.5f, height * 0.5f);

            var sampler = new PoissonDiscSampler(width, height, minDist.magnitude);
            var samples = sampler.GetPoints();
            var voronoi = new Delaunay.Voronoi(samples, null, rectBound);

            int n = 0;
            foreach (var point in samples)
            {
                List<Vector2> vertices = voronoi.Region(point);
                List<Vector3> verts2D = new List<Vector3>(vertices.Count);

                // Create shape
                if (divideToTriangles)
                {
                    Vector3 centerPoint = Vector3.zero;

                    // Vertices are taken in reverse order of the region list.
                    for (int i = vertices.Count - 1; i >= 0; i--)
                    {
                        var p = new Vector3(vertices[i].x, vertices[i].y, 0);
                        verts2D.Add(p);
                        centerPoint += p;
                    }

                    centerPoint /= vertices.Count;
                    // The vertex added first is repeated to close the ring, and the centroid goes
                    // last for PolygonTriangles.
                    verts2D.Add(new Vector3(vertices[vertices.Count - 1].x, vertices[vertices.Count - 1].y, 0));
                    verts2D.Add(centerPoint);

                    var genPoly = new PolygonTriangles(this, n, TriangleGenerator.TriangleMode.normal);
                    genPoly.GenerateShapes(gameObject, shapes, verts2D, -halfSize,
                                           false
                                          );
                }
                else
                {
                    for (int i = vertices.Count - 1; i >= 0; i--)
                    {
                        verts2D.Add(vertices[i]);
                    }

                    var poly = ShapeUtils.CreateShape<Polygon>(this, n, "poly_" + n, gameObject, -halfSize, Shape.FlipMode.none);
                    poly.GenerateShape(shapes, verts2D, true);
                }

                n++;
            }
        }

        /// <summary>
        /// Only the one-by-one show sequence from ActivateGrid is held; other tweens keep running.
        /// </summary>
        public void Pause(bool pause)
        {
            if (pause)
            {
                showSequence?.Pause();
            }
            else
            {
                showSequence?.Play();
            }
        }

        /// <summary>
        /// Places one hexagon at the center and N rings around it; ring r holds 6r cells, so N = 2
        /// gives 1 + 6 + 12 = 19 hexagons.
        /// </summary>
        private void GenerateHexagon()
        {
            float width = GameController.ImageSizeX;
            float height = GameController.ImageSizeY;

            int m = N;
            int n = m + 1;

            float root32 = Mathf.Sqrt(3) / 2.0f;
            // space between shapes
            var actStepx = width / m;
            // newHeight works out to height / (width·√3), so yInner below equals height / N; on an
            // 8 by 6 image with N = 4 the column step xInner is 1.5 · 2 = 3 and the row step is
            // 1.5.
            var newWidth = width / m;
            var newHeight = height / width;
            newHeight = (newHeight * m) / (2 * m * root32);

            int j = 0;

            var genHex = new HexagonGenerator(this, j, hexagonMode, triangleMode, flipMode);
            genHex.GenerateShapes(gameObject, shapes, newWidth, newHeight, Vector3.zero, value);
            j++;

            var xInner = 1.5f * actStepx;
            var yInner = Mathf.Sqrt(3) * actStepx * newHeight;

            for (int ring = 1; ring < n; ring++)
            {
                for (int X = -ring; X <= ring; X++)
                    for (int Y = -ring; Y <= ring; Y++)
                        for (int Z = -ring; Z <= ring; Z++)
                        {
                            // Cube coordinates on a ring have |X|+|Y|+|Z| = 2 * ring and sum to 0;
                            // this test picks exactly that ring's cells.
                            if (Mathf.Abs(X) + Mathf.Abs(Y) + Mathf.Abs(Z) == ring * 2 && X + Y + Z == 0)
                            {
                                int hCol = X + (Z + Z & 1) / 2;
                                int hRow = Z;

                                // Axial to pixel for flat-topped hexagons: each column moves 1.5
                                // widths right and half a row up, so hCol = 1 and hRow = 0 gives
                                // (3, 0.75) in the 8 by 6 example.
                                float xx = hCol * xInner;
                                float yy = (hRow + hCol * 0.5f) * yInner;

                                var hex = new HexagonGenerator(this, j, hexagonMode, triangleMode, flipMode);
                                hex.GenerateShapes(gameObject, shapes, newWidth, newHeight, new Vector3(xx, yy, 0), value);
                                j++;
                            }
                        }
            }

            if (checkUnions) UnionNeighborShapes();
        }

        #endregion Object Creation

        #region Union Shapes

        /// <summary>
        /// Each active shape is merged with the first later active shape that shares an edge. Both
        /// are hidden, and their outline points (duplicates from the second dropped) are sorted by
        /// angle around the midpoint of the two positions. Merged shapes are appended after the
        /// survivors, and hidden ones are destroyed.
        /// </summary>
        private void DoCheckUnions()
        {
            var newShapes = new List<Shape>();

            for (int i = 0; i < shapes.Count; i++)
            {
                if (!shapes[i].gameObject.activeSelf) continue;

                for (int j = i + 1; j < shapes.Count; j++)
                {
                    if (!shapes[j].gameObject.activeSelf) continue;

                    if (shapes[i].HasAdjacentEdge(shapes[j]))
                    {
                        shapes[i].gameObject.SetActive(false);
                        shapes[j].gameObject.SetActive(false);

                        var mesh1 = shapes[i].GetComponent<MeshFilter>().mesh;
                        var mesh2 = shapes[j].GetComponent<MeshFilter>().mesh;

                        var centerPoint = (shapes[i].transform.localPosition + shapes[j].transform.localPosition) * 0.5f;
                        var minPos = new Vector3(10000000000, 10000000000, 0);
                        var maxPos = new Vector3(-10000000000, -10000000000, 0);

                        var verts2D = new List<Vector3>();
                        var angles = new List<Point>();
                        // For a polygon shape the last mesh vertex is left out of the outline.
                        var triShape1 = shapes[i].IsPolygon ? 1 : 0;
                        for (int k = 0; k < mesh1.vertexCount - triShape1; k++)
                        {
                            // Mesh vertices are offset by the shape's local position to bring both
                            // meshes into grid space.
                            var actPos = mesh1.vertices[k] + shapes[i].transform.localPosition;
                            minPos = Vector3.Min(minPos, actPos);
                            maxPos = Vector3.Max(maxPos, actPos);

                            var direction = actPos - centerPoint;
                            var angle = Mathf.Atan2(direction.y, direction.x);
                            angles.Add(new Point() { angle = angle, point = direction });

                            verts2D.Add(actPos);
                        }

                        var triShape2 = shapes[j].IsPolygon ? 1 : 0;
                        for (int k = 0; k < mesh2.vertexCount - triShape2; k++)
                        {
                            var actPos = mesh2.vertices[k] + shapes[j].transform.localPosition;

                            // Points shared by both shapes are kept once, matched within
                            // ApproxEqualsMag tolerance.
                            var exists = false;
                            for (int l = 0; l < verts2D.Count; l++)
                            {
                                if (verts2D[l].ApproxEqualsMag(actPos))
                                {
                                    exists = true;
                                    break;
                                }
                            }
                            if (exists) continue;

                            var direction = actPos - centerPoint;
                            var angle = Mathf.Atan2(direction.y, direction.x);
                            angles.Add(new Point() { angle = angle, point = direction });

                            verts2D.Add(actPos);
                        }

                        // With fewer than 3 points no merged shape is made, yet both originals
                        // stay hidden and are destroyed below.
                        if (angles.Count >= 3)
                        {
                            // Descending atan2 angle lists the points clockwise around the center,
                            // which gives a valid outline when every point is visible from that
                            // center.
                            angles.Sort((Point x, Point y) =>
                            {
                                return y.angle.CompareTo(x.angle);
                            });
                            var newVerts2D = new List<Vector3>();
                            for (int k = 0; k < angles.Count; k++)
                            {
                                newVerts2D.Add(angles[k].point);
                            }

                            var poly = ShapeUtils.CreateShape<Polygon>(this, -7, $"un_{i},{j}", gameObject, centerPoint, Shape.FlipMode.none);
                            poly.GenerateShape(newShapes, newVerts2D, true);
                        }
                        // Shape i takes part in at most one merge per pass.
                        break;
                    }
                }
            }

            var intShapes = new List<Shape>(shapes.Count);

            for (int i = 0; i < shapes.Count; i++)
            {
                if (shapes[i].gameObject.activeSelf)
                {
                    intShapes.Add(shapes[i]);
                }
                else
                {
                    Destroy(shapes[i].gameObject);
                }
            }

            // Add Union shapes
            intShapes.AddRange(newShapes);

            // Clear
            shapes.ClearItems();

            shapes = intShapes;
        }

        /// <summary>
        /// Runs DoCheckUnions unionPasses times; the Range attribute limits only the Inspector
        /// value.
        /// </summary>
        private void UnionNeighborShapes()
        {
            for (int i = 0; i < unionPasses; i++)
            {
                DoCheckUnions();
            }
        }

        #endregion Union Shapes

        #region Topology of Shapes

        /// <summary> "Main function to check topology" </summary>
        private void CheckTopology()
        {
            DoSetNeighbors();
            DoSetPathOrder();
        }

        /// <summary>
        /// Checks every ordered pair and links both ways; the IsNeighbor test skips pairs already
        /// linked from the other side.
        /// </summary>
        private void DoSetNeighbors()
        {
            for (int i = 0; i < shapes.Count; i++)
            {
                for (int j = 0; j < shapes.Count; j++)
                {
                    if (i == j) continue;

                    var cur = shapes[i];
                    var next = shapes[j];

                    if (cur.IsNeighbor(next)) continue;

                    if (cur.HasAdjacentEdge(next) || cur.EdgeLiesOn(next))
                    {
                        cur.AddNeighbor(next);
                        next.AddNeighbor(cur);
                    }
                }
            }
        }

        /// <summary>
        /// For up to 80 shapes it tries to build one path through every shape, starting at the
        /// leftmost shape and then at each following index in turn, first with GetPathNeighbor's
        /// flag true and then false. It stops at the first complete path, so there are at most 2 ×
        /// count attempts. Otherwise orderList falls back to 0, 1, 2 and so on.
        /// </summary>
        private void DoSetPathOrder()
        {
            using (var timer = new DiagTimer("PATH", 1, true))
            {
                orderList = new List<int>(ShapesCount);
                if (shapes.Count <= 80)
                {
                    Shape shRun = null;
                    var sco = new List<Shape>(shapes);
                    sco.Sort((f, s) => f.transform.position.y.CompareTo(s.transform.position.y));
                    sco.Sort((f, s) => f.transform.position.x.CompareTo(s.transform.position.x));
                    // The leftmost shape (sorted by x last) is the first starting point; with 3
                    // shapes and baseIndex 2, the starts are 2, 0, 1.
                    var baseIndex = sco[0].ShapeIndex;

                    var tries = ShapesCount;
                    var correct = false;
                    int triesMax = 0;

                    for (int c = 0; c < 2; c++)
                    {
                        if (correct) break;

                        for (int n = 0; n < tries; n++)
                        {
                            orderList.Clear();
                            shRun = shapes[(baseIndex + n) % shapes.Count];
                            // The walk ends when GetPathNeighbor returns a real null;
                            // ReferenceEquals bypasses Unity's overloaded null check for destroyed
                            // objects.
                            while (!ReferenceEquals(shRun, null))
                            {
                                orderList.Add(shRun.ShapeIndex);
                                shRun = shRun.GetPathNeighbor(orderList, c == 0);
                            }

                            if (shapes.Count == orderList.Count)
                            {
                                correct = true;
                                break;
                            }
                            // Counts failed attempts for the log line below.
                            triesMax++;
                        }
                    }

                    bool pathCorrect = orderList.Count == shapes.Count;
                    var color = pathCorrect ? "blue" : "red";
                    Debug.LogFormat(string.Format("<b><color={0}>#### PATH CORRECT: {1}, tries: {2}, shapes: {3}</color></b>", color, pathCorrect, triesMax, shapes.Count));
                }
                // correct path not always work, use basic order then
                if (orderList.Count != shapes.Count)
                {
                    orderList.Clear();
                    for (int i = 0; i < shapes.Count; i++)
                    {
                        orderList.Add(i);
                    }
                }
            }
        }

        #endregion Topology of Shapes

        #region On Destroy

        /// <summary>
        /// Drops references to textures, configs and materials, and kills the show sequence without
        /// completing it, so the queued one-by-one appearances never fire on destroyed shapes.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (textures != null)
            {
                textures.ClearItems();
                textures = null;
            }
            configLevel = null;
            configGrid = null;

            ShapeMaterial = null;
            BasicMaterial = null;
            MenuGame = null;

            if (showSequence != null)
            {
                DOTween.Kill(showSequence, false);
                showSequence = null;
            }
        }

        #endregion On Destroy
    }
}
