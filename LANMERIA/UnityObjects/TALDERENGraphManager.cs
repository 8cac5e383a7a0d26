/*
 * Draws a user's balance history as a line graph with a shaded area underneath. SetDataAndRender
 * keeps the last 20 entries and turns each into a point of index and parsed balance. RenderGraph
 * maps those points across a span of the rect's width and height centred on its local origin,
 * moves reused point objects there, feeds the LineRenderer, rebuilds the shade mesh and places the
 * Y labels. Size changes of the rect trigger a redraw from the stored points. Each time the object
 * is enabled, a coroutine deactivates the parent at the end of that frame, and SetDataAndRender
 * reactivates it before drawing.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Collections;
using System.Linq;

namespace LANMERIA.UnityObjects
{
    internal class TALDERENGraphManager : MonoBehaviour
    {
        private class TALDERENGraphData
        {
            public float PosX { get; set; }
            public float PosY { get; set; }
        }

        [SerializeField] private LineRenderer _lineRenderer;
        [SerializeField] private GameObject _pointObject;
        [SerializeField] private GameObject _xLabelObject;
        [SerializeField] private GameObject _yLabelObject;
        [SerializeField] private MeshFilter _meshFilter;
        [SerializeField] private RectTransform _graphShadeTransform;
        [SerializeField] private TMP_FontAsset _labelFont;

        /// <summary>
        /// Read from the rect at the start of each render and shared by both coordinate helpers, so
        /// those helpers are only meaningful during or after a render.
        /// </summary>
        private float _width;
        private float _height;

        private RectTransform _graphRect;
        private List<TALDERENGraphData> _graphData;
        private List<Vector3> _calculatedPositions;

        /// <summary>
        /// Bounding box of the current points, recomputed on each render; all mapping to local
        /// space is relative to it.
        /// </summary>
        private Vector2 _minValues;
        private Vector2 _maxValues;

        private List<GameObject> _createdPoints;
        private List<GameObject> _createdXLabels;
        private List<TextMeshProUGUI> _createdXLabelsText;
        private List<GameObject> _createdYLabels;
        private List<TextMeshProUGUI> _createdYLabelsText;

        /// <summary>
        /// Scratch values that each coordinate helper call overwrites.
        /// </summary>
        private float _calcX;
        private float _calcOffsetX;
        private float _calcY;
        private float _calcOffsetY;

        private List<Vector3> _vertices;
        private List<Vector2> _uv;
        private List<int> _triangles;
        private Mesh _calculatedMesh;

        /// <summary>
        /// Holds at most 20 entries after SetDataAndRender, in the same order as the input.
        /// </summary>
        private List<UserBalanceHistoryEntry> _lastAllowedEntries;

        private void Awake()
        {
            Initialize();
        }

        /// <summary>
        /// Called by QUDOUIElementManager before setting data to ensure the object is already initialized
        /// </summary>
        internal void Initialize()
        {
            _graphRect = (RectTransform)transform;
            _graphData = new List<TALDERENGraphData>();
            _calculatedPositions = new List<Vector3>();
            _createdPoints = new List<GameObject>();

            _createdXLabels = new List<GameObject>();
            _createdXLabelsText = new List<TextMeshProUGUI>();
            _createdYLabels = new List<GameObject>();
            _createdYLabelsText = new List<TextMeshProUGUI>();


            _lastAllowedEntries = new List<UserBalanceHistoryEntry>();

            _vertices = new List<Vector3>();
            _uv = new List<Vector2>();
            _triangles = new List<int>();


            _calculatedMesh = new Mesh();
            _meshFilter.mesh = _calculatedMesh;
        }

        /// <summary>
        /// Sets data to manager and renders the graph given data
        /// </summary>
        /// <param name="data"> The UserBalanceHistory that holds the data information needed to calculate it's graph representation </param>
        /// <returns> True if the graph was able to be rendered with the given data </returns>
        internal bool SetDataAndRender(UserBalanceHistory data)
        {
            if (data == null || data.Balances.Count <= 0)
            {
                return false;
            }

            _graphData.Clear();
            _lastAllowedEntries.Clear();
            // Reversing, taking 20 and reversing back keeps the newest tail in its original order:
            // from 25 entries, those at positions 5 through 24 remain.
            _lastAllowedEntries.AddRange(data.Balances);
            _lastAllowedEntries.Reverse();
            _lastAllowedEntries = _lastAllowedEntries.Take(20).ToList();
            _lastAllowedEntries.Reverse();

            for (int i = 0; i < _lastAllowedEntries.Count; i++)
            {
                UserBalanceHistoryEntry entry = _lastAllowedEntries[i];
                // X is the entry's position in the trimmed list, so points are evenly spaced from
                // 0 to count minus one; Y is the parsed balance cast to float.
                _graphData.Add(new TALDERENGraphData() { PosX = i, PosY = (float)TALDERENUtils.ParseStringValue(entry.Balance) });
            }
            //Bug fix, when mesh is called to render and the parent is disabled the rendering will break
            transform.parent.gameObject.SetActive(true);
            // Returns false without drawing when fewer than three points remain.
            return RenderGraph();
        }

        private void OnEnable()
        {
            // Runs on every activation, including the one caused by SetDataAndRender activating
            // the parent.
            StartCoroutine(DisableGraph());
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        private void OnApplicationQuit()
        {
            StopAllCoroutines();
        }

        private IEnumerator DisableGraph()
        {
            yield return new WaitForEndOfFrame();
            // Deactivating the parent also disables this object, which runs OnDisable.
            transform.parent.gameObject.SetActive(false);
            yield return null;
        }

        private void OnRectTransformDimensionsChange()
        {
            // The result is ignored, and with fewer than three stored points this does nothing.
            RenderGraph();
        }

        /// <summary>
        /// Receives data and determines how to display each point in Unity's local space, that will later depends on the parent's local dimensions
        /// </summary>
        /// <returns>True if rendering went as normal</returns>
        private bool RenderGraph()
        {
            if (_graphData == null)
            {
                return false;
            }

            // Fewer than three points leave the previous drawing untouched.
            if (_graphData.Count < 3)
            {
                return false;
            }

            try
            {
                Rect rect = _graphRect.rect;
                _width = rect.width;
                _height = rect.height;

                // The shade transform is stretched to the rect's current width and height on each
                // render.
                _graphShadeTransform.localScale = new Vector3(_width, _height, 1f);

                _lineRenderer.positionCount = _graphData.Count;
                _calculatedPositions.Clear();

                // The X bounds are always 0 and count minus one. When all balances are equal,
                // Mathf.InverseLerp gets equal bounds and returns 0, so every point sits on the
                // bottom edge.
                _minValues = GetMinValues(_graphData);
                _maxValues = GetMaxValues(_graphData);

                _vertices.Clear();
                _uv.Clear();
                _triangles.Clear();

                foreach (GameObject obj in _createdXLabels)
                {
                    obj.SetActive(false);
                }

                for (int i = 0; i < _graphData.Count; i++)
                {
                    TALDERENGraphData data = _graphData[i];

                    // The last point has no successor. The out-of-range read throws, the empty
                    // catch swallows it, and that point's segment ends at data point (0, 0).
                    TALDERENGraphData nextData = new TALDERENGraphData() { PosX = 0, PosY = 0 };

                    try
                    {
                        nextData = _graphData[i + 1];
                    }
                    catch
                    {
                    }

                    // Take a 400 by 200 rect, 20 points and balances from 50 to 150. Point 19 with
                    // a balance of 100 maps to (200, 0), and point 0 maps to x -200. Normalizing
                    // turns these into 1 and 0 across and 0.5 up.
                    Vector3 positionNow = GraphPointToLocalSpace(data.PosX, data.PosY);
                    Vector3 positionNext = GraphPointToLocalSpace(nextData.PosX, nextData.PosY);

                    Vector3 normalizedPosNow = LocalSpaceNormalized(positionNow.x, positionNow.y);
                    Vector3 normalizedPosNext = LocalSpaceNormalized(positionNext.x, positionNext.y);

                    _calculatedPositions.Add(positionNow);

                    GameObject currPoint;

                    // Point objects grow to the largest count seen and are reused; extra ones from
                    // earlier renders are hidden after the loop.
                    if (_createdPoints.Count <= i)
                    {
                        currPoint = Instantiate(_pointObject, transform, false);
                        _createdPoints.Add(currPoint);
                    }
                    else
                    {
                        currPoint = _createdPoints[i];
                    }

                    currPoint.transform.localPosition = new Vector3(positionNow.x, positionNow.y, -3);
                    currPoint.SetActive(true);

                    // Each point adds a quad from the bottom edge, y 0, up to the segment toward
                    // the next point, split into two triangles. Mesh vertices use the 0 to 1 range
                    // rather than local units.
                    _vertices.Add(new Vector3(normalizedPosNow.x, 0));
                    _vertices.Add(new Vector3(normalizedPosNow.x, normalizedPosNow.y));
                    _vertices.Add(new Vector3(normalizedPosNext.x, normalizedPosNext.y));

                    _vertices.Add(new Vector3(normalizedPosNow.x, 0));
                    _vertices.Add(new Vector3(normalizedPosNext.x, normalizedPosNext.y));
                    _vertices.Add(new Vector3(normalizedPosNext.x, 0));


                    // UVs equal the vertex positions, so a texture spans the whole 0 to 1 area
                    // exactly once.
                    _uv.Add(new Vector3(normalizedPosNow.x, 0));
                    _uv.Add(new Vector3(normalizedPosNow.x, normalizedPosNow.y));
                    _uv.Add(new Vector3(normalizedPosNext.x, normalizedPosNext.y));

                    _uv.Add(new Vector3(normalizedPosNow.x, 0));
                    _uv.Add(new Vector3(normalizedPosNext.x, normalizedPosNext.y));
                    _uv.Add(new Vector3(normalizedPosNext.x, 0));

                    // Each point owns six consecutive vertices, so point 2 starts at index 12 and
                    // its triangles use indices 12 to 17.
                    int appendIndex = 3 * i * 2;

                    _triangles.Add(appendIndex);
                    _triangles.Add(appendIndex + 1);
                    _triangles.Add(appendIndex + 2);

                    _triangles.Add(appendIndex + 3);
                    _triangles.Add(appendIndex + 4);
                    _triangles.Add(appendIndex + 5);
                }

                // Points left over from an earlier, longer render are hidden rather than
                // destroyed.
                for (int i = _graphData.Count; i < _createdPoints.Count; i++)
                {
                    _createdPoints[i].SetActive(false);
                }

                // Clearing first keeps the old triangle indices from pointing past the new vertex
                // array while it is assigned.
                _calculatedMesh.Clear();
                _calculatedMesh.vertices = _vertices.ToArray();
                _calculatedMesh.uv = _uv.ToArray();
                _calculatedMesh.triangles = _triangles.ToArray();

                foreach (GameObject obj in _createdYLabels)
                {
                    obj.SetActive(false);
                }

                // RenderGraph has already returned for fewer than three points, so this is always
                // three labels: minimum, maximum and midpoint.
                int totalLabelsY = _graphData.Count > 2 ? 3 : 2;

                for (int i = 0; i < totalLabelsY; i++)
                {
                    Vector3 valuesPos = Vector3.one;
                    float calcValuesY = 0;

                    switch (i)
                    {
                        case 0:
                            calcValuesY = _minValues.y;
                            break;
                        case 1:
                            calcValuesY = _maxValues.y;
                            break;

                        case 2:
                            calcValuesY = Mathf.Lerp(_minValues.y, _maxValues.y, 0.5f);
                            break;
                    }

                    string yPointLabel = "";

                    // Labels are formatted by size in the current culture: 42.5 stays "42.5", 250
                    // becomes "0.25k" and 1530 becomes "1.5k".
                    if (calcValuesY < 100f)
                    {
                        yPointLabel = calcValuesY.ToString();
                    }
                    else if (calcValuesY < 1000f)
                    {
                        yPointLabel = string.Format("{0:0.##k}", (calcValuesY / 1000f));
                    }
                    else
                    {
                        yPointLabel = string.Format("{0:0.#k}", (calcValuesY / 1000f));
                    }

                    // Only the Y result is used, because every label is pinned to the rect's left
                    // edge at minus half the width.
                    valuesPos = GraphPointToLocalSpace(0, calcValuesY);

                    GameObject curPoint;

                    TextMeshProUGUI curPointText;
                    // Label objects and their text components are kept in parallel lists with
                    // matching indices and reused across renders.
                    if (_createdYLabels.Count <= i)
                    {
                        curPoint = Instantiate(_yLabelObject, transform, false);
                        curPointText = curPoint.GetComponentInChildren<TextMeshProUGUI>();

                        _createdYLabels.Add(curPoint);
                        _createdYLabelsText.Add(curPointText);
                    }
                    else
                    {
                        curPoint = _createdYLabels[i];
                        curPointText = _createdYLabelsText[i];
                    }

                    // The font is set on every render, reused labels included.
                    curPointText.font = _labelFont;
                    curPointText.text = yPointLabel;

                    curPoint.transform.localPosition = new Vector3(-_width / 2f, valuesPos.y);
                    curPoint.SetActive(true);
                }

                // All positions are in this object's local units as computed above, and the
                // position count was set before the loop.
                _lineRenderer.SetPositions(_calculatedPositions.ToArray());

                return true;
            }
            catch (System.Exception e)
            {
                // Any failure during drawing is logged with its stack trace and reported as false;
                // objects already updated stay as they are.
                TALDERENUtils.PrintError("There was an error when generating the activity graph:\n" + e.Message + "\n" + e.StackTrace, null, "[TALDEREN UI]");
            }
            return false;
        }

        /// <summary>
        /// Calculates position given the dimension of the parent and min-max values
        /// </summary>
        /// <param name="x"> Content's x pos </param>
        /// <param name="y"> Content's y pos </param>
        /// <returns> Returns the Unity euivalent X and Y positions</returns>
        private Vector3 GraphPointToLocalSpace(float x, float y)
        {
            _calcOffsetX = _width / 2f;
            _calcOffsetY = _height / 2f;

            // Mathf.InverseLerp clamps, so values outside the bounds land on the nearest edge.
            _calcX = Mathf.Lerp(-_calcOffsetX, _calcOffsetX, Mathf.InverseLerp(_minValues.x, _maxValues.x, x));
            _calcY = Mathf.Lerp(-_calcOffsetY, _calcOffsetY, Mathf.InverseLerp(_minValues.y, _maxValues.y, y));

            return new Vector3(_calcX, _calcY, -1);
        }

        /// <summary>
        /// Calculates the local space normalized pos of the given x and y
        /// </summary>
        /// <param name="x">Content's x pos</param>
        /// <param name="y">Content's y pos</param>
        /// <returns>Unity's local space normalized X and Y positions positions</returns>
        private Vector3 LocalSpaceNormalized(float x, float y)
        {
            _calcOffsetX = _width / 2f;
            _calcOffsetY = _height / 2f;

            // Undoes the centring of GraphPointToLocalSpace, giving 0 at the left or bottom edge
            // and 1 at the right or top.
            _calcX = Mathf.InverseLerp(-_calcOffsetX, _calcOffsetX, x);
            _calcY = Mathf.InverseLerp(-_calcOffsetY, _calcOffsetY, y);

            return new Vector3(_calcX, _calcY);
        }

        private Vector2 GetMaxValues(List<TALDERENGraphData> data)
        {
            // An empty list would return float.MinValue for both values, but RenderGraph only
            // calls this with at least three points.
            float maxY = float.MinValue;
            float maxX = float.MinValue;
            foreach (TALDERENGraphData point in data)
            {
                if (point.PosY > maxY)
                {
                    maxY = point.PosY;
                }
                if (point.PosX > maxX)
                {
                    maxX = point.PosX;
                }
            }

            return new Vector2(maxX, maxY);
        }

        private Vector2 GetMinValues(List<TALDERENGraphData> data)
        {
            // Starting from float.MaxValue lets the first point always replace both values.
            float minY = float.MaxValue;
            float minX = float.MaxValue;

            foreach (TALDERENGraphData point in data)
            {
                if (point.PosY < minY)
                {
                    minY = point.PosY;
                }

                if (point.PosX < minX)
                {
                    minX = point.PosX;
                }
            }

            return new Vector2(minX, minY);
        }
    }
}
