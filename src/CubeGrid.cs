/*
 * Builds a cube puzzle from its surface cells for a chosen size. It turns single layers when the
 * player drags across stickers, and spins or pinch-zooms the whole cube with other gestures. It
 * replays lists of turns for scrambles and undo, and checks for a solved cube after each player
 * turn. Every layer turn works the same way: the affected cells are parented to a shared pivot,
 * the pivot is tweened, then every cell is detached, given the turn, and the pivot's angles are
 * restored. Replays chain turns through tween completion callbacks while isLoading blocks input.
 * The grid is only filled by Reload.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Keeps the cells, the pivot, and the gesture, history and replay state that all turns share.
/// </summary>
public class CubeGrid : MonoBehaviour
{
    /// <summary>
    /// Settings for size, style, colours, turn time, easing, sound and highlights; replaced on each
    /// Reload and read by every turn.
    /// </summary>
    [System.NonSerialized] public SettingModel model;
    /// <summary>
    /// Placed by SetCameraScale at the mirror of the main camera's offset, on the opposite side of
    /// the cube at the same distance.
    /// </summary>
    [SerializeField] private Camera assistCamera;            //辅助Camera

    /// <summary>
    /// Edge length in cells; Reload overwrites it with the model's cube size plus 2.
    /// </summary>
    public int size = 3;

    /// <summary>
    /// Started by player turns, stopped by replay turns and Reload, and told the scramble code when
    /// the cube is solved.
    /// </summary>
    public Timer timer;
    /// <summary>
    /// The piece prefab is used when the model asks for done highlights, the whole prefab otherwise
    /// (see CreateGridCell).
    /// </summary>
    public Transform pieceCellPrefab;
    public Transform wholeCellPrefab;
    /// <summary>
    /// Pivot that cells are attached to only while something rotates; RotateTheAxis restores its
    /// angles after every layer turn.
    /// </summary>
    public Transform axis;

    #region History

    /// <summary>
    /// Parallel lists where one index holds the angle and the layer selector of one player turn, in
    /// the order made; Reback plays them backwards.
    /// </summary>
    private List<Vector3Int> rotationHistory = new List<Vector3Int>();
    private List<Vector3Int> axisHistory = new List<Vector3Int>();

    /// <summary>
    /// Move string of the current scramble; handed to the timer on solve and emptied then, or when
    /// a code yields no tokens.
    /// </summary>
    private string scrambleCode;                         //打乱的代码

    /// <summary>
    /// Undo is offered only when at least one player turn is recorded and no replay is running.
    /// </summary>
    public bool isCanReback
    {
        get
        {
            if (isLoading)
            {
                return false;
            }
            return rotationHistory.Count > 0;
        }
    }

    #endregion

    /// <summary>
    /// Surface cells only, filled by Reload; every rotation loop walks the whole array and calls
    /// into each entry.
    /// </summary>
    private Transform[] grid;

    /// <summary>
    /// True while a layer tween or a reorientation runs; Update, Reback, ScrambleWithCode and new
    /// turns do nothing while it is set.
    /// </summary>
    private bool isRotating;
    /// <summary>
    /// isTouchSpace means the current drag spins the whole cube, and isTouchCube means it started
    /// on touchedFace. needRotation latches once the drag has started a turn, so one drag makes at
    /// most one turn.
    /// </summary>
    private bool isTouchSpace;
    private bool isTouchCube;
    private bool needRotation;
    private CubeFace touchedFace;

    /// <summary>
    /// isLoading is true while LoadRotationAndAxis chains turns; isScrambling makes those turns
    /// take zero time.
    /// </summary>
    private bool isLoading;
    private bool isScrambling;

    #region 放大缩小

    /// <summary>
    /// Turns true on the first pinch frame, so the first measured distance becomes the baseline
    /// instead of causing a jump.
    /// </summary>
    private bool isZoom;         //双指触控是否开始
    private float doubleLastDis;           //记录屏幕上两个触控上一次的距离
    private float doubleCurrDis;           //记录屏幕上两个触控这一次的距离
    /// <summary>
    /// Shared between pinch and SetCameraScale; it keeps its value even when that value leaves the
    /// accepted range.
    /// </summary>
    private float currentScale;

    /// <summary>
    /// Touches from the previous frame, used to measure the twist angle.
    /// </summary>
    private Touch oldTouch0;                       //记录上次手机触摸位置1
    private Touch oldTouch1;                       //记录上次手机触摸位置2

    #endregion

    private void Awake()
    {
        // Plays the turn sound; RotateTheAxis sets its pitch from the clip length.
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Rebuilds the cube for a model. It stops any running turn, destroys the old cells and creates
    /// new surface cells, then clears history, the pivot angles and the timer. ScrambleWithCode
    /// also calls it with the current model to start from a solved cube.
    /// </summary>
    public void Reload(SettingModel model)
    {
        // Example: a cube size value of 1 gives size 3.
        size = (int)model.cubeSize + 2;
        // The old model is read before it is replaced, so the camera is reset only when the cube
        // size changes. size was already updated above, so the new distance uses it.
        if (this.model.cubeSize != model.cubeSize)
        {
            SetCameraScale(Setting.GetScale());
        }
        this.model = model;
        // A turn or replay still playing is stopped with the cells it turns, so it leaves the new
        // cube alone.
        axis.DOKill();
        // DOKill does not run completion callbacks, so clearing these flags here keeps an
        // interrupted replay from leaving input locked.
        isRotating = false;
        isLoading = false;
        isScrambling = false;
        // Old cells are destroyed before the array is replaced; null entries are skipped.
        if (grid != null)
        {
            for (int i = 0; i < grid.Length; i++)
            {
                if (grid[i] != null)
                {
                    Destroy(grid[i].gameObject);
                }
            }
        }
        // The top and bottom layers are full (2·size²), and each of the size−2 middle layers keeps
        // its outer ring of size² − (size−2)² cells. Example: size 3 gives 18 + 8·1 = 26, size 4
        // gives 32 + 12·2 = 56, size 2 gives 8.
        grid = new Transform[size * size * 2 + (size * size - (size - 2) * (size - 2)) * (size - 2)];   //总元素的数量，先加上六面的数量，再加上没被占用的数量
        int count = 0;
        // Walks y, then z, then x, keeping only positions on at least one outer layer, so interior
        // cells are never created and count ends at the array length.
        for (int y = 0; y < size; y++)
            for (int z = 0; z < size; z++)
                for (int x = 0; x < size; x++)
                {
                    if (x == 0 || x == size - 1 || y == 0 || y == size - 1 || z == 0 || z == size - 1)
                    {
                        grid[count] = CreateGridCell(x, y, z);
                        count++;
                    }
                }
        // Old entries refer to the destroyed cells, so they must go.
        rotationHistory.Clear();
        axisHistory.Clear();
        // New turns start from a zero pivot.
        axis.eulerAngles = Vector3.zero;
        timer.StopTiming();
    }

    /// <summary>
    /// Places the main camera along (1,1,-1) and the assist camera along (-1,-1,1), at a distance
    /// that grows with both size and scale.
    /// </summary>
    public void SetCameraScale(float scale)
    {
        currentScale = scale;
        // A scale above three times or below 0.3 times the base is stored but does not move the
        // cameras, which keep their last position.
        if (currentScale > Setting.GetScale() * 3 || currentScale < Setting.GetScale() * 0.3f)
        {
            return;
        }

        Vector3 direction = new Vector3(1, 1, -1);
        // Each component is half the cube plus size·scale. The half-cube part is weighted by the
        // cosine of the main camera's yaw (times √2) for x and z, and of its pitch for y. Example:
        // size 3, yaw 45°, scale 1: cos45°·√2 = 1, so x and z are 1.5 + 3 = 4.5.
        float xz = Mathf.Cos(Camera.main.transform.localEulerAngles.y * Mathf.Deg2Rad) * Mathf.Sqrt(2);
        float yz = Mathf.Cos(Camera.main.transform.localEulerAngles.x * Mathf.Deg2Rad);
        direction.x *= size * 0.5f * xz + size * scale;
        direction.y *= size * 0.5f * yz + size * scale;
        direction.z *= size * 0.5f * xz + size * scale;
        Camera.main.transform.localPosition = direction;
        // Same distances with every sign flipped.
        direction = new Vector3(-1, -1, 1);
        direction.x *= size * 0.5f * xz + size * scale;
        direction.y *= size * 0.5f * yz + size * scale;
        direction.z *= size * 0.5f * xz + size * scale;
        assistCamera.transform.localPosition = direction;
    }

    /// <summary>
    /// Handles gestures and keys each frame, and is skipped entirely while a replay or turn runs.
    /// The touch branches run in a fixed order and most return early, so each frame handles one
    /// phase: second finger down, pinch and twist, fingers lifting, a single touch starting, then
    /// the drag that follows.
    /// </summary>
    private void Update()
    {
        if (isLoading || isRotating)
        {
            return;
        }

        //触控变焦
        if (Input.touchCount == 2 && Input.touches[1].phase == TouchPhase.Began)
        {
            // A second finger cancels any single-finger gesture and attaches every cell to the
            // pivot, so the twist below turns the whole cube.
            isTouchCube = false;
            isTouchSpace = false;
            oldTouch0 = Input.GetTouch(0);                 //记录手指触碰屏幕的位置
            oldTouch1 = Input.GetTouch(1);
            for (int i = 0; i < grid.Length; i++)
            {
                grid[i].SetParent(axis);
            }
            return;
        }
        if (Input.touchCount == 2)
        {
            if (Input.touches[0].phase == TouchPhase.Moved || Input.touches[1].phase == TouchPhase.Moved)
            {
                Touch newTouch0 = Input.GetTouch(0);
                Touch newTouch1 = Input.GetTouch(1);
                // Pinch and twist are both taken from the same pair of touches in one frame.
                doubleCurrDis = Vector2.Distance(newTouch0.position, newTouch1.position);          //汇总手指新的位置

                if (!isZoom)                                            //检测是否记录上次的位置
                {
                    doubleLastDis = doubleCurrDis;
                    isZoom = true;
                }

                // A fixed step of 0.03 per frame, however far the fingers moved. Closing the
                // fingers adds to the scale, which moves the cameras further out; opening
                // subtracts.
                currentScale += (doubleCurrDis - doubleLastDis < 0 ? 1 : -1) * 0.03f;
                SetCameraScale(currentScale);

                doubleLastDis = doubleCurrDis;

                //记录两点的向量
                Vector2 currentVector = newTouch1.position - newTouch0.position;
                Vector2 preVector = oldTouch1.position - oldTouch0.position;

                // Vector2.Angle is unsigned; the z of the cross product gives the sign, positive
                // for a counter-clockwise twist on screen.
                float angle = Vector2.Angle(preVector, currentVector);
                angle *= Mathf.Sign(Vector3.Cross(preVector, currentVector).z);

                oldTouch0 = newTouch0;
                oldTouch1 = newTouch1;

                // (-1,-1,1) points from the main camera's offset toward the origin, so the twist
                // turns the cube about that line.
                axis.Rotate(new Vector3(-1, -1, 1), angle, Space.World);
                return;
            }
        }
        if (Input.touchCount == 2)
        {
            // Lifting either finger ends the gesture. Cells are detached keeping their world pose,
            // so they stay where the pivot left them.
            if (Input.touches[0].phase == TouchPhase.Canceled || Input.touches[1].phase == TouchPhase.Canceled
                || Input.touches[0].phase == TouchPhase.Ended || Input.touches[1].phase == TouchPhase.Ended)
            {
                isTouchCube = false;
                isTouchSpace = false;
                needRotation = false;
                for (int i = 0; i < grid.Length; i++)
                {
                    grid[i].SetParent(null);
                }
                return;
            }
        }
        if (Input.touchCount == 1)
        {
            // Same cleanup when the only finger lifts.
            if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
            {
                isTouchCube = false;
                isTouchSpace = false;
                needRotation = false;
                for (int i = 0; i < grid.Length; i++)
                {
                    grid[i].SetParent(null);
                }
                return;
            }
        }

        if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
        {
            // Touches that start on UI are ignored, so pressing a button does not also move the
            // cube.
            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                isTouchCube = false;
                isTouchSpace = false;
                return;
            }
            // A hit on a sticker starts a layer drag from it; anything else, including no hit,
            // falls through to spinning the whole cube.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.touches[0].position), out RaycastHit hit))
            {
                CubeFace face = hit.collider.GetComponent<CubeFace>();
                if (face)
                {
                    touchedFace = face;
                    isTouchSpace = false;
                    isTouchCube = true;
                    needRotation = false;
                }
            }
            if (!isTouchCube)
            {
                isTouchSpace = true;
                for (int i = 0; i < grid.Length; i++)
                {
                    grid[i].SetParent(axis);
                }
            }
        }
        if (isTouchSpace)
        {
            if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Moved)
            {
                // Horizontal motion spins about world up and vertical motion about right+forward,
                // both scaled by frame time and the model's scroll velocity.
                axis.Rotate(Vector3.up, -Time.deltaTime * model.scrollVelocity * Input.touches[0].deltaPosition.x, Space.World);
                axis.Rotate(Vector3.right + Vector3.forward, Time.deltaTime * model.scrollVelocity * Input.touches[0].deltaPosition.y, Space.World);
            }
            if (Input.touchCount == 1)
            {
                if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
                {
                    for (int i = 0; i < grid.Length; i++)
                    {
                        grid[i].SetParent(null);
                    }
                }
            }
        }
        if (isTouchCube)
        {
            // Keeps raycasting on every move until TouchedFaceToRotation starts a turn; a false
            // result leaves needRotation false, so later frames try again.
            if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Moved && !needRotation)
            {
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
                {
                    CubeFace anotherFace = hit.collider.GetComponent<CubeFace>();
                    needRotation = TouchedFaceToRotation(touchedFace, anotherFace);
                    Debug.DrawLine(Camera.main.transform.position, hit.point);
                }
            }
            if (Input.touchCount == 1)
            {
                if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
                {
                    isTouchCube = false;
                    needRotation = false;
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.U))
        {
            SelectFaceToUp(Direction.Up);
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            SelectFaceToUp(Direction.Down);
        }
        if (Input.GetKeyDown(KeyCode.F))
        {
            SelectFaceToUp(Direction.Fornt);
        }
        if (Input.GetKeyDown(KeyCode.B))
        {
            SelectFaceToUp(Direction.Back);
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            SelectFaceToUp(Direction.Left);
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            SelectFaceToUp(Direction.Right);
        }
    }

    /// <summary>
    /// Instantiates one cell and gives it its grid position, the size, and the model's style and
    /// colours.
    /// </summary>
    private Transform CreateGridCell(int x, int y, int z)
    {
        Transform cell;
        if (model.showDoneHighLight)
        {
            cell = Instantiate(pieceCellPrefab);
        }
        else
        {
            cell = Instantiate(wholeCellPrefab);
        }
        cell.gameObject.GetComponent<CubeCell>().Init(x, y, z, size, model.currentCubeStyle, model.currentColorsConfig);
        return cell;
    }

    /// <summary>
    /// Maps a drag from preFace to anotherFace onto one layer turn and starts it, returning true
    /// only when RotateTheAxis accepts the turn. Two shapes are understood: both stickers on the
    /// same side (a slide across that side) and both on the same cell (a slide over one cell's
    /// edge). Any other pair, or the same sticker, gives false.
    /// </summary>
    private bool TouchedFaceToRotation(CubeFace preFace, CubeFace anotherFace)
    {
        if (anotherFace != preFace)
        {
            // Components left at size select nothing; the one set below picks the touched cell's
            // layer.
            Vector3Int axisValue = new Vector3Int(size, size, size);

            //如果两个面是在同方向上
            if (anotherFace.faceDirection == preFace.faceDirection)
            {
                Vector3Int offset = anotherFace.cubeCell.Coordinate - preFace.cubeCell.Coordinate;
                // Reduces each component to its sign. Example on Front from (0,1,0) to (2,1,0):
                // (2,0,0) becomes (1,0,0), times -90 gives (-90,0,0), moved into y as (0,-90,0) on
                // layer y = 1.
                offset.Set(offset.x == 0 ? 0 : offset.x / Mathf.Abs(offset.x), offset.y == 0 ? 0 : offset.y / Mathf.Abs(offset.y), offset.z == 0 ? 0 : offset.z / Mathf.Abs(offset.z));
                switch (preFace.faceDirection)
                {
                    case Direction.Fornt:
                    case Direction.Back:
                        // A diagonal slide with both components set uses this first branch.
                        if (offset.x != 0)
                        {
                            offset *= 90 * (preFace.faceDirection == Direction.Fornt ? -1 : 1);
                            offset = new Vector3Int(0, offset.x, 0);
                            axisValue.y = preFace.cubeCell.Coordinate.y;
                        }
                        else if (offset.y != 0)
                        {
                            offset *= -90 * (preFace.faceDirection == Direction.Fornt ? -1 : 1);
                            offset = new Vector3Int(offset.y, 0, 0);
                            axisValue.x = preFace.cubeCell.Coordinate.x;
                        }
                        return RotateTheAxis(offset, axisValue);
                    // Same rule for the other side pairs: the slide's direction within the side
                    // picks the turn axis, and which side of the pair was touched sets the sign.
                    case Direction.Down:
                    case Direction.Up:
                        if (offset.x != 0)
                        {
                            offset *= -90 * (preFace.faceDirection == Direction.Down ? -1 : 1);
                            offset = new Vector3Int(0, 0, offset.x);
                            axisValue.z = preFace.cubeCell.Coordinate.z;
                        }
                        else if (offset.z != 0)
                        {
                            offset *= -90 * (preFace.faceDirection == Direction.Up ? -1 : 1);
                            offset = new Vector3Int(offset.z, 0, 0);
                            axisValue.x = preFace.cubeCell.Coordinate.x;
                        }
                        return RotateTheAxis(offset, axisValue);
                    case Direction.Left:
                    case Direction.Right:
                        if (offset.y != 0)
                        {
                            offset *= 90 * (preFace.faceDirection == Direction.Left ? -1 : 1);
                            offset = new Vector3Int(0, 0, offset.y);
                            axisValue.z = preFace.cubeCell.Coordinate.z;
                        }
                        else if (offset.z != 0)
                        {
                            offset *= 90 * (preFace.faceDirection == Direction.Right ? -1 : 1);
                            offset = new Vector3Int(0, offset.z, 0);
                            axisValue.y = preFace.cubeCell.Coordinate.y;
                        }
                        return RotateTheAxis(offset, axisValue);
                }
            }

            //如果两个面是在同方块上
            if (anotherFace.cubeCell == preFace.cubeCell)
            {
                // Two stickers on one cell: the side of anotherFace picks the turn axis, and
                // multiple flips the sign for the opposite side of the pair. Example: from Front
                // to Left turns that cell's y layer by +90; from Back to Left gives -90.
                int multiple = 1;
                switch (preFace.faceDirection)
                {
                    case Direction.Fornt:
                    case Direction.Back:
                        multiple = preFace.faceDirection == Direction.Fornt ? 1 : -1;
                        switch (anotherFace.faceDirection)
                        {
                            case Direction.Left:
                                axisValue.y = preFace.cubeCell.Coordinate.y;
                                return RotateTheAxis(new Vector3Int(0, 90 * multiple, 0), axisValue);
                            case Direction.Right:
                                axisValue.y = preFace.cubeCell.Coordinate.y;
                                return RotateTheAxis(new Vector3Int(0, -90 * multiple, 0), axisValue);
                            case Direction.Down:
                                axisValue.x = preFace.cubeCell.Coordinate.x;
                                return RotateTheAxis(new Vector3Int(-90 * multiple, 0, 0), axisValue);
                            case Direction.Up:
                                axisValue.x = preFace.cubeCell.Coordinate.x;
                                return RotateTheAxis(new Vector3Int(90 * multiple, 0, 0), axisValue);
                        }
                        break;
                    case Direction.Down:
                    case Direction.Up:
                        multiple = preFace.faceDirection == Direction.Up ? 1 : -1;
                        switch (anotherFace.faceDirection)
                        {
                            case Direction.Left:
                                axisValue.z = preFace.cubeCell.Coordinate.z;
                                return RotateTheAxis(new Vector3Int(0, 0, 90 * multiple), axisValue);
                            case Direction.Right:
                                axisValue.z = preFace.cubeCell.Coordinate.z;
                                return RotateTheAxis(new Vector3Int(0, 0, -90 * multiple), axisValue);
                            case Direction.Fornt:
                                axisValue.x = preFace.cubeCell.Coordinate.x;
                                return RotateTheAxis(new Vector3Int(-90 * multiple, 0, 0), axisValue);
                            case Direction.Back:
                                axisValue.x = preFace.cubeCell.Coordinate.x;
                                return RotateTheAxis(new Vector3Int(90 * multiple, 0, 0), axisValue);
                        }
                        break;
                    case Direction.Left:
                    case Direction.Right:
                        multiple = preFace.faceDirection == Direction.Left ? 1 : -1;
                        switch (anotherFace.faceDirection)
                        {
                            case Direction.Fornt:
                                axisValue.y = preFace.cubeCell.Coordinate.y;
                                return RotateTheAxis(new Vector3Int(0, -90 * multiple, 0), axisValue);
                            case Direction.Back:
                                axisValue.y = preFace.cubeCell.Coordinate.y;
                                return RotateTheAxis(new Vector3Int(0, 90 * multiple, 0), axisValue);
                            case Direction.Down:
                                axisValue.z = preFace.cubeCell.Coordinate.z;
                                return RotateTheAxis(new Vector3Int(0, 0, 90 * multiple), axisValue);
                            case Direction.Up:
                                axisValue.z = preFace.cubeCell.Coordinate.z;
                                return RotateTheAxis(new Vector3Int(0, 0, -90 * multiple), axisValue);
                        }
                        break;
                }
            }

        }
        return false;
    }

    /// <summary>
    /// Turns the cells that match xyz in any component by rotation degrees, about the pivot's local
    /// axes. Player turns (reback false) are recorded and start the timer. Replay turns skip
    /// history and the solved check, stop the timer, and are allowed while isLoading. callback runs
    /// once the turn has ended, which is how LoadRotationAndAxis chains turns.
    /// </summary>
    private bool RotateTheAxis(Vector3Int rotation, Vector3Int xyz, bool reback = false, TweenCallback callback = null)
    {
        if (isRotating)
        {
            return false;
        }
        // Player turns are refused while a replay runs.
        if (isLoading && !reback)
        {
            return false;
        }
        if (!reback)
        {
            rotationHistory.Add(rotation);
            axisHistory.Add(xyz);
            timer.StartTiming();
        }
        else
        {
            timer.StopTiming();
        }

        isRotating = true;
        for (int i = 0; i < grid.Length; i++)
        {
            CubeCell cube = grid[i].GetComponent<CubeCell>();
            // A cell joins if any coordinate matches, which is why callers set only one component
            // to a real layer.
            if (cube.Coordinate.x == xyz.x || cube.Coordinate.y == xyz.y || cube.Coordinate.z == xyz.z)
            {
                grid[i].SetParent(axis);
            }
        }
        // Saved so the pivot can be put back once the cells have left it.
        Vector3 preRotation = axis.eulerAngles;
        float time = model.rotationTime;
        // Zero duration makes scrambles, and the instant ease setting, finish at once.
        if (model.easeType == Ease.INTERNAL_Zero || isScrambling)
        {
            time = 0;
        }

        if (model.showSound)
        {
            float pitch = 1f;
            float maxPitch = 1.5f;
            if (time != 0)
            {
                // Pitch fits the clip to the turn time, capped at 1.5; zero time uses the cap.
                // Example: a 0.3 s clip with a 0.5 s turn gives 0.6, while a 0.1 s turn gives 3,
                // cut to 1.5.
                pitch = audioSource.clip.length / time;
            }
            else
            {
                pitch = maxPitch;
            }
            pitch = pitch > maxPitch ? maxPitch : pitch;
            audioSource.pitch = pitch;
            audioSource.Play();
        }

        Tween tween = axis.DORotate(rotation, time, RotateMode.LocalAxisAdd).OnComplete(() =>
        {
            // Every cell is detached, including cells that did not turn, and each is passed the
            // turn and the layer selector.
            for (int i = 0; i < grid.Length; i++)
            {
                grid[i].SetParent(null);
                grid[i].GetComponent<CubeCell>().Rotation(rotation, xyz);
            }
            // Restoring the pivot after the cells have left it leaves them where the tween put
            // them.
            axis.eulerAngles = preRotation;
            isRotating = false;

            if (!reback)
            {
                CheckIsReturnToSeat();
            }
            callback?.Invoke();
        });
        // INTERNAL_Zero also serves as the flag for instant turns, so no ease is set for it.
        if (model.easeType != Ease.INTERNAL_Zero)
        {
            tween.SetEase(model.easeType);
        }
        return true;
    }

    /// <summary>
    /// Picks one of the six sides at random; used after a scramble.
    /// </summary>
    private void RandomFaceToUp()
    {
        Direction[] faces = { Direction.Left, Direction.Right, Direction.Down, Direction.Up, Direction.Fornt, Direction.Back };
        Direction faceDirection = faces[Random.Range(0, faces.Length)];
        SelectFaceToUp(faceDirection);
    }

    /// <summary>
    /// Reorients the whole cube by setting the pivot to absolute angles with every cell attached.
    /// From a zero pivot these bring the named side to the top, and a random yaw of 0, 90, -90 or
    /// 180 spins it about the vertical. No CubeCell.Rotation call is made and nothing is recorded.
    /// </summary>
    private void SelectFaceToUp(Direction faceDirection)
    {
        if (isRotating || isLoading)
        {
            return;
        }
        isRotating = true;
        for (int i = 0; i < grid.Length; i++)
        {
            grid[i].SetParent(axis);
        }
        Vector3Int values = new Vector3Int(0, 0, 0);

        // Up needs no tilt, so it has no case and keeps x and z at 0.
        switch (faceDirection)
        {
            case Direction.Left:
                values.z = -90;
                break;
            case Direction.Right:
                values.z = 90;
                break;
            case Direction.Down:
                values.x = 180;
                break;
            case Direction.Fornt:
                values.x = 90;
                break;
            case Direction.Back:
                values.x = -90;
                break;
        }
        int[] yAngles = { 0, 90, -90, 180 };
        values.y = yAngles[Random.Range(0, yAngles.Length)];
        // The angles are absolute, not added, so the cells move by the difference between the
        // pivot's old and new angles.
        axis.eulerAngles = values;
        for (int i = 0; i < grid.Length; i++)
        {
            grid[i].SetParent(null);
        }
        isRotating = false;
    }

    /// <summary>
    /// Undoes every recorded player turn, not just the last one, when no turn or replay is running.
    /// </summary>
    public void Reback()
    {
        if (isLoading || isRotating)
        {
            return;
        }
        RebackRotateTheAxis();
    }

    private void RebackRotateTheAxis()
    {
        // Negated in place; the done step clears the history, so the negated values are not
        // reused.
        for (int i = 0; i < rotationHistory.Count; i++)
        {
            rotationHistory[i] *= -1;
        }
        // Starting at the last index applies the inverse turns newest first.
        LoadRotationAndAxis(rotationHistory.Count - 1, rotationHistory, axisHistory, () =>
        {
            rotationHistory.Clear();
            axisHistory.Clear();
        });
    }

    /// <summary>
    /// Plays entries from index down to 0, one at a time, each started from the previous turn's
    /// completion callback, then calls done. Empty lists, or lists of different lengths, return at
    /// once without setting isLoading, and done is not called.
    /// </summary>
    private void LoadRotationAndAxis(int index, List<Vector3Int> rotationList, List<Vector3Int> axisList, TweenCallback done)
    {
        if (rotationList.Count <= 0 || axisList.Count <= 0 || rotationList.Count != axisList.Count)
        {
            return;
        }
        // Set again on each step and cleared only after index 0 finishes.
        isLoading = true;
        RotateTheAxis(rotationList[index], axisList[index], true, () =>
        {
            index--;
            if (index < 0)
            {
                isLoading = false;
                done();
            }
            else
            {
                LoadRotationAndAxis(index, rotationList, axisList, done);
            }
        });
    }

    /// <summary>
    /// Parses a move string, rebuilds a solved cube, and replays the moves instantly as replay
    /// turns. It then clears history, so undo cannot unwind the scramble, and reorients at random.
    /// Ignored while a turn or replay runs.
    /// </summary>
    public void ScrambleWithCode(string code)
    {
        if (isLoading || isRotating)
        {
            return;
        }
        List<string> methods;
        // Codes with a space, and one- or two-character codes containing ' or 2, are split on
        // spaces; other codes are spaced out first by AddSpaces.
        if (code.IndexOf(" ") >= 0 || (code.Length <= 2 && (code.IndexOf("'") >= 0 || code.IndexOf("2") >= 0)))
        {
            methods = SplitCode(code);
        }
        else
        {
            methods = AddSpaces(code);
        }
        // No tokens: scrambleCode is emptied and the cube is left as it is.
        if (methods.Count == 0)
        {
            scrambleCode = string.Empty;
            return;
        }
        scrambleCode = code;
        Reload(model);
        List<Vector3Int> rotationList = new List<Vector3Int>();
        List<Vector3Int> axisList = new List<Vector3Int>();
        // D, L and F turn the min layer; U, R and B turn the max layer.
        int maxArrangement = CubeCell.GetMaxArrangementIndex(size);
        int minArrangement = CubeCell.GetMinArrangementIndex(size);
        for (int i = 0; i < methods.Count; i++)
        {
            Vector3Int rotation;
            Vector3Int xyz;
            switch (methods[i][0])
            {
                case 'D':
                case 'U':
                    {
                        rotation = new Vector3Int(0, 0, 0);
                        xyz = new Vector3Int(size, size, size);
                        // Each letter turns its own side clockwise as seen from that side: +90
                        // for U, R and B on the max layer, -90 for D, L and F on the min layer.
                        xyz.y = "D".Equals(methods[i][0].ToString()) ? minArrangement : maxArrangement;
                        rotation.y = "D".Equals(methods[i][0].ToString()) ? -90 : 90;
                        break;
                    }
                case 'L':
                case 'R':
                    {
                        rotation = new Vector3Int(0, 0, 0);
                        xyz = new Vector3Int(size, size, size);
                        xyz.x = "L".Equals(methods[i][0].ToString()) ? minArrangement : maxArrangement;
                        rotation.x = "L".Equals(methods[i][0].ToString()) ? -90 : 90;
                        break;
                    }
                case 'F':
                case 'B':
                    {
                        rotation = new Vector3Int(0, 0, 0);
                        xyz = new Vector3Int(size, size, size);
                        xyz.z = "F".Equals(methods[i][0].ToString()) ? minArrangement : maxArrangement;
                        rotation.z = "F".Equals(methods[i][0].ToString()) ? -90 : 90;
                        break;
                    }
                // An unknown leading letter logs and skips the whole token.
                default:
                    {
                        Debug.LogError("存在未知字段");
                        continue;
                    }
            }
            // Only the last character is read as a modifier. ' reverses the turn, 2 adds it once
            // here and once more below, and anything else logs and keeps a single turn. Example:
            // "R2" adds (90,0,0) on layer x = max twice.
            if (methods[i].Length >= 2)
            {
                switch (methods[i][methods[i].Length - 1])
                {
                    case '\'':
                        {
                            rotation *= -1;
                            break;
                        }
                    case '2':
                        {
                            rotationList.Add(rotation);
                            axisList.Add(xyz);
                            break;
                        }
                    default:
                        {
                            Debug.LogError("存在未知辅助字段");
                            break;
                        }
                }
            }
            rotationList.Add(rotation);
            axisList.Add(xyz);
        }
        // Reversing here and then playing from the last index down applies the moves in the
        // written order.
        rotationList.Reverse();
        axisList.Reverse();
        // If every token was unknown the list is empty, so isScrambling stays false, nothing
        // replays and the done step never runs.
        isScrambling = rotationList.Count > 0;
        LoadRotationAndAxis(rotationList.Count - 1, rotationList, axisList, () =>
        {
            rotationHistory.Clear();
            axisHistory.Clear();
            RandomFaceToUp();
            isScrambling = false;
        });
    }

    /// <summary>
    /// Repeated spaces yield empty pieces, which are dropped.
    /// </summary>
    private List<string> SplitCode(string code)
    {
        return new List<string>(code.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries));
    }

    /// <summary>
    /// Rebuilds a compact code with a space before each face letter and after each modifier, then
    /// splits it. Only face letters, and ' or 2 directly after another character, are kept.
    /// Example: "RU'F2" becomes "R U' F2 ", then ["R", "U'", "F2"].
    /// </summary>
    private List<string> AddSpaces(string code)
    {
        string newCode = "";
        string faceLetters = "LRUDFB";
        string modifiers = "'2";
        for (int i = 0; i < code.Length; i++)
        {
            string item = code[i].ToString();
            string nextItem = string.Empty;
            if (i != code.Length - 1)
            {
                nextItem = code[i + 1].ToString();
            }
            if (faceLetters.IndexOf(item) >= 0)
            {
                newCode += item;
            }
            if (!string.IsNullOrEmpty(nextItem))
            {
                if (faceLetters.IndexOf(nextItem) >= 0)
                {
                    newCode += " ";
                }
                if (modifiers.IndexOf(nextItem) >= 0)
                {
                    newCode += nextItem + " ";
                    // Skips the modifier just copied so it is not read again as an item.
                    i++;
                }
            }
        }
        return SplitCode(newCode);
    }

    /// <summary>
    /// After a player turn, sorts every sticker into six groups by its direction key in its cell's
    /// faces. The cube counts as solved when CubeFace.isSameFaceDirection accepts all six groups.
    /// On solve it reports the scramble code to the timer and marks each cell done. Otherwise it
    /// clears all side highlights, then lights the outer-layer cells of each side whose group
    /// passes.
    /// </summary>
    private void CheckIsReturnToSeat()
    {
        //检测魔方每个面的朝向
        List<CubeFace> l = new List<CubeFace>();
        List<CubeFace> r = new List<CubeFace>();
        List<CubeFace> d = new List<CubeFace>();
        List<CubeFace> u = new List<CubeFace>();
        List<CubeFace> f = new List<CubeFace>();
        List<CubeFace> b = new List<CubeFace>();
        int minArrangement = CubeCell.GetMinArrangementIndex(size);
        int maxArrangement = CubeCell.GetMaxArrangementIndex(size);
        for (int i = 0; i < grid.Length; i++)
        {
            var faces = grid[i].GetComponent<CubeCell>().faces;
            foreach (var item in faces)
            {
                switch (item.Key)
                {
                    case Direction.Left:
                        l.Add(item.Value);
                        break;
                    case Direction.Right:
                        r.Add(item.Value);
                        break;
                    case Direction.Down:
                        d.Add(item.Value);
                        break;
                    case Direction.Up:
                        u.Add(item.Value);
                        break;
                    case Direction.Fornt:
                        f.Add(item.Value);
                        break;
                    case Direction.Back:
                        b.Add(item.Value);
                        break;
                }
            }
        }
        //如果都满足，说明魔方还原
        if (CubeFace.isSameFaceDirection(l) && CubeFace.isSameFaceDirection(r) && CubeFace.isSameFaceDirection(d) && CubeFace.isSameFaceDirection(u) && CubeFace.isSameFaceDirection(f) && CubeFace.isSameFaceDirection(b))
        {
            timer.Done(scrambleCode);
            // Emptied so a later solve without a new scramble reports an empty code.
            scrambleCode = string.Empty;
            for (int i = 0; i < grid.Length; i++)
            {
                grid[i].GetComponent<CubeCell>().Done();
            }
            return;
        }
        //魔方未还原
        for (int i = 0; i < grid.Length; i++)
        {
            CubeCell cell = grid[i].GetComponent<CubeCell>();
            cell.ChangeColorAnimation(Direction.Left, false);
            cell.ChangeColorAnimation(Direction.Right, false);
            cell.ChangeColorAnimation(Direction.Down, false);
            cell.ChangeColorAnimation(Direction.Up, false);
            cell.ChangeColorAnimation(Direction.Fornt, false);
            cell.ChangeColorAnimation(Direction.Back, false);
        }

        // A cell on several finished faces lights each of them.
        for (int i = 0; i < grid.Length; i++)
        {
            CubeCell cell = grid[i].GetComponent<CubeCell>();
            // Min x is the Left layer and max x the Right; y gives Down and Up, and z gives Front
            // and Back, matching the scramble letters.
            if (cell.Coordinate.x == minArrangement && CubeFace.isSameFaceDirection(l))
            {
                cell.ChangeColorAnimation(Direction.Left, true);
            }
            if (cell.Coordinate.x == maxArrangement && CubeFace.isSameFaceDirection(r))
            {
                cell.ChangeColorAnimation(Direction.Right, true);
            }
            if (cell.Coordinate.y == minArrangement && CubeFace.isSameFaceDirection(d))
            {
                cell.ChangeColorAnimation(Direction.Down, true);
            }
            if (cell.Coordinate.y == maxArrangement && CubeFace.isSameFaceDirection(u))
            {
                cell.ChangeColorAnimation(Direction.Up, true);
            }
            if (cell.Coordinate.z == minArrangement && CubeFace.isSameFaceDirection(f))
            {
                cell.ChangeColorAnimation(Direction.Fornt, true);
            }
            if (cell.Coordinate.z == maxArrangement && CubeFace.isSameFaceDirection(b))
            {
                cell.ChangeColorAnimation(Direction.Back, true);
            }
        }
    }

    #region 声音

    /// <summary>
    /// Filled in Awake from the same GameObject.
    /// </summary>
    private AudioSource audioSource;

    #endregion

}
