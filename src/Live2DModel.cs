/*
 * Loads a Live2D model from serialized data, keeps it posed and dressed, and draws it each frame.
 * The work runs as a state machine driven from Update: initialization, then the default
 * selections, then per-frame updates. Part visibility is set through opacity, using unions of
 * hair, dress and pose part IDs that Initialize precomputes. LoadTextures rebuilds the texture
 * slots whenever hair colour, dress or accessories change. Touches are mapped into canvas space
 * through the inverse of the SetMatrix matrix; they steer the gaze and, on release, report the
 * collision that was hit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using live2d;
using live2d.framework;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Live2DModel.Live2DModelData))]
public partial class Live2DModel : MonoBehaviour
{
    /// <summary>
    /// Offsets added to the centre of the orthographic projection in SetMatrix. They shift which
    /// canvas point lands on the object's origin.
    /// </summary>
    [Serializable]
    public class ModelTransform
    {
        public float XOffset = 396;
        public float YOffset = 330;
    }

    /// <summary>
    /// Per-model configuration. Entries refer to each other by index: MotionInfo.PoseIndex into
    /// Poses or Poses_v2, DressInfo.DressPartsIndex into DressParts and Pose_v2 groups, and
    /// TextureInfo.Index into model texture slots.
    /// </summary>
    [Serializable]
    public class Live2DModelData
    {
        /// <summary>
        /// Legacy pose: a flat list of visible body part IDs. It is read only when Poses_v2 is null
        /// or empty.
        /// </summary>
        [Serializable]
        public class Pose
        {
            public string Comment;
            public List<string> PartsIDs;
        }
        /// <summary>
        /// Pose with one body-part list per dress parts group. PartsToggleByMotion picks the list
        /// by the current dress's DressPartsIndex.
        /// </summary>
        [Serializable]
        public class Pose_v2
        {
            public string Comment;

            [Tooltip("ドレスに関連付くパーツ")]
            public List<BodyPartsBlongsDressPartsInfo> BodyPartsBlongsDressParts;

            [Serializable]
            public class BodyPartsBlongsDressPartsInfo
            {
                public string Comment;
                public List<string> PartsIDs;
            }
        }
        /// <summary>
        /// Found by MotionIndex, not by list position. A negative PoseIndex makes
        /// PartsToggleByMotion leave part visibility as it is.
        /// </summary>
        [Serializable]
        public class MotionInfo
        {
            public string Comment;
            public int MotionIndex;
            public TextAsset L2DMotion;
            public int PoseIndex;
            public bool IsHideTestButton;
        }
        /// <summary>
        /// When the style is applied, HairColor is cast to int and used as an index into
        /// HairColors, so the enum order has to match that list's order.
        /// </summary>
        [Serializable]
        public class HairStyleInfo
        {
            public string Comment;
            public string Code;
            public List<string> HairStylePartsIDs;
            public HairColorEnum HairColor;
        }
        /// <summary>
        /// Name is what SetHairColor(string) matches. HairColorTexture replaces the texture slot
        /// given by its Index.
        /// </summary>
        [Serializable]
        public class HairColorInfo
        {
            public string Comment;
            public string Name;
            public TextureInfo HairColorTexture;
        }
        /// <summary>
        /// Index is the model texture slot this texture replaces. The texture is fetched by name on
        /// first access and kept in m_cache.
        /// </summary>
        [Serializable]
        public class TextureInfo
        {
            public int Index;
            public string TextureName;
            Texture2D m_cache;
            public Texture2D Texture
            {
                get
                {
                    // A null result from the loader is not remembered, so the lookup is tried
                    // again on the next access.
                    if (m_cache == null)
                    {
                        m_cache = PersistentAssetLoader.GetLive2DTexture(TextureName);
                    }
                    return m_cache;
                }
            }
        }
        /// <summary>
        /// Selected when Code is among the requested codes. All AccessoryPartsIDs are then shown,
        /// and AccessoryTexture overrides its slot in LoadTextures.
        /// </summary>
        [Serializable]
        public class AccessoryInfo
        {
            public string Comment;
            public MstItem.AccessoryTypeEnum Type;
            public string Code;
            public List<string> AccessoryPartsIDs;
            public TextureInfo AccessoryTexture;
        }
        /// <summary>
        /// A group of dress part IDs chosen by DressInfo.DressPartsIndex. The union of all groups
        /// is the set hidden when a part is outside the chosen group.
        /// </summary>
        [Serializable]
        public class DressPartsInfo
        {
            public string Comment;
            public List<string> DressPartsIDs;
        }
        /// <summary>
        /// DressPartsIndex selects both the DressParts group and the per-dress list inside each
        /// Pose_v2.
        /// </summary>
        [Serializable]
        public class DressInfo
        {
            public string Comment;
            public string Code;
            public int DressPartsIndex;
            public TextureInfo DressTexture;
        }
        /// <summary>
        /// The hit area is the bounding box of PartID's transformed points. IsHead marks the entry
        /// used as the gaze origin.
        /// </summary>
        [Serializable]
        public class CollisionInfo
        {
            public string Comment;
            public string PartID;
            public MstPrincessWord.TouchPartEnum TouchPart;
            public bool IsHead;
        }

        public string PrincessTypeCode;

        public TextAsset L2DModel;

        [Tooltip("ドレスパーツ毎に表示するボディパーツのリスト (廃止予定:v2の情報を優先)")]
        public List<Pose> Poses;

        [Tooltip("ドレスパーツ毎に表示するボディパーツのリスト")]
        public List<Pose_v2> Poses_v2;

        /// <summary>
        /// Overwritten by LoadTextures on every call, from TextureNames, in the same order.
        /// </summary>
        [HideInInspector]
        public List<Texture2D> Textures = new List<Texture2D>();
        public List<string> TextureNames = new List<string>();

        public List<MotionInfo> Motions = new List<MotionInfo>();

        public List<HairStyleInfo> HairStyles;
        public int DefaultHairStyleIndex;

        public List<HairColorInfo> HairColors;
        /// <summary>
        /// Passed to SetHairColor after the style, which ignores out-of-range values. So -1 keeps
        /// the colour that the default hair style chose.
        /// </summary>
        public int DefaultHairColorIndex = -1;

        public List<DressPartsInfo> DressParts = new List<DressPartsInfo>();
        public List<DressInfo> Dresses = new List<DressInfo>();
        /// <summary>
        /// SetDress(int) ignores negative values, so with -1 no dress is applied by
        /// State_SetDefault.
        /// </summary>
        public int DefaultDressIndex = -1;

        public List<AccessoryInfo> Accessories;
        public List<string> DefaultAccessoryCodes;

        /// <summary>
        /// Order matters: a release reports the first rectangle that contains the touch, and the
        /// head is the first IsHead entry.
        /// </summary>
        public List<CollisionInfo> Collisions;

        /// <summary>
        /// Returns the first entry whose MotionIndex matches, or null when none does.
        /// </summary>
        public MotionInfo GetMotion(int index)
        {
            return Motions.Find(a => a.MotionIndex == index);
        }
    }

    /// <summary>
    /// Fade state for one part, consumed by FadeParts. CurrentValue is the opacity, between 0 and
    /// 1.
    /// </summary>
    public class FadeInfo
    {
        public float CurrentValue;
        public bool Direction;   //*** true:increase  false:decrease
    }

    public enum HairColorEnum
    {
        Gold,
        Blue,
        Green,
        Brown,
        Black
    }

    public enum HairStyleEnum
    {
        Twintail,
        Straight,
        Medium,
        UpStyle,
        Sidetail
    }

    /// <summary>
    /// A touch goes TouchBegan, then TouchContinue on each following frame, then TouchEnd, then
    /// back to NotTouch.
    /// </summary>
    enum L2DTouchState
    {
        TouchBegan,
        TouchContinue,
        TouchEnd,
        NotTouch
    }

    const float LIVE2D_MODEL_WIDTH = 858f;
    const float LIVE2D_MODEL_HEIGHT = 1280f;
    /// <summary>
    /// Opacity change per second in FadeParts, so a full fade from 0 to 1 takes a third of a
    /// second.
    /// </summary>
    const float FADE_SPEED = 3;

    [SerializeField]
    ModelTransform m_modelTransform;
    [SerializeField]
    Live2DModelData m_modelData;

    /// <summary>
    /// Gaze target set from touches within [-1, 1] on each axis, and read every frame in
    /// UpdateModel.
    /// </summary>
    L2DTargetPoint mTargetPoint = new L2DTargetPoint();
    L2DTouchState m_l2dTouchState = L2DTouchState.NotTouch;

    /// <summary>
    /// Replacing the data clears m_modelInitialized, so IsInitialized turns false and PlayMotion
    /// and SetAccessories throw. The setter does not rerun initialization by itself.
    /// </summary>
    public Live2DModelData ModelData
    {
        get { return m_modelData; }
        set
        {
            m_modelData = value;
            m_modelInitialized = false;
        }
    }

    Live2DModelUnity m_live2DModel;
    Live2DMotion m_motion;
    MotionQueueManager m_motionManager;

    AudioSource m_audioSource;
    QuanoNor.AudioManager m_audioManager;

    /// <summary>
    /// Called each Update. It moves from State_Initialize to State_SetDefault to UpdateModel;
    /// ReloadModel swaps in State_ReloadModel, which returns to UpdateModel.
    /// </summary>
    Action m_currentState;
    bool m_modelInitialized = false;
    bool m_partsInitialized = false;
    bool m_isPlayed = false;
    bool m_touchEnabled = false;

    /// <summary>
    /// Write-only; each assignment replaces the handler that receives the touched part on release.
    /// </summary>
    public Action<MstPrincessWord.TouchPartEnum> OnTouch
    {
        set { m_touchHandler = value; }
    }

    public int CurrentMotionIndex { get { return m_currentMotionIndex; } }

    public bool IsInitialized { get { return m_modelInitialized && m_partsInitialized; } }

    Live2DModelData.HairColorInfo m_currentHairColor;
    Live2DModelData.HairStyleInfo m_currentHairStyle;
    List<Live2DModelData.AccessoryInfo> m_currentAccessories = new List<Live2DModelData.AccessoryInfo>();
    Live2DModelData.DressInfo m_currentDress;

    List<string> m_motionPartsIDs;
    List<string> m_hairPartsIDs;
    List<string> m_dressPartsIDs;

    int m_currentMotionIndex = -1;

    public bool IsVisible = true;

    /// <summary>
    /// Parts currently fading, keyed by part ID.
    /// </summary>
    Dictionary<string, FadeInfo> m_fadeParts = new Dictionary<string, FadeInfo>();

    /// <summary>
    /// Inverse of the matrix handed to the model. It maps world points back into canvas coordinates
    /// for hit tests.
    /// </summary>
    Matrix4x4 m_inverseMatrix;
    Camera m_camera;

    public Camera L2DCamera
    {
        get { return m_camera; }
    }

    public bool TouchEnabled
    {
        get { return m_touchEnabled; }
        set { m_touchEnabled = value; }
    }
    public Live2DModelUnity Live2DModelUnity
    {
        get { return m_live2DModel; }
    }
    Action<MstPrincessWord.TouchPartEnum> m_touchHandler;

    /// <summary>
    /// While any of these widgets reports IsPressed, TouchReaction does nothing for that frame.
    /// </summary>
    List<IgnoreTouch> m_ignoreTouches = new List<IgnoreTouch>();

    public void ResetFace()
    {
        mTargetPoint.Set(0f, 0f);
    }

    public void RegisterIgnoreWidget(IgnoreTouch widget)
    {
        m_ignoreTouches.Add(widget);
    }

    /// <summary>
    /// Picks the first camera found whose culling mask includes layer 18. A missing collider only
    /// logs a warning, and Start continues.
    /// </summary>
    void Start()
    {
        Camera[] cameras = GameObject.FindObjectsOfType<Camera>();
        m_camera = Array.Find(cameras, c => ((c.cullingMask & (1 << 18)) != 0));
        DebugCommon.Trace("camera instance: " + m_camera.GetInstanceID());
        DebugCommon.Trace("collider " + gameObject.collider);

        if (gameObject.collider == null)
        {
            Debug.LogWarning("*** このモデルはcolliderが無いためタッチに反応しません! : " + name);
        }

        // Loading is deferred to the first Update, through the state machine.
        m_currentState = State_Initialize;
    }

    /// <summary>
    /// Touch runs before the state, so a gaze target set this frame is already used by UpdateModel
    /// in the same frame.
    /// </summary>
    void Update()
    {
        if (m_touchEnabled)
        {
            TouchReaction();
        }

        if (m_currentState != null)
        {
            m_currentState();
        }
    }

    /// <summary>
    /// Layer name applied in Initialize and once more in UpdateModel, until m_isSetLayer is set. An
    /// empty name falls back to the GameObject's own layer.
    /// </summary>
    string m_layer;
    bool m_isSetLayer = false;
    public void SetLayer(string layer)
    {
        m_layer = layer;
    }

    /// <summary>
    /// Handles one frame of touch input: updates the gaze target while pressed and hit-tests the
    /// collisions on release.
    /// </summary>
    void TouchReaction()
    {
        foreach (var widget in m_ignoreTouches)
        {
            if (widget.IsPressed)
            {
                return;
            }
        }

        Vector3 gtouch_t = new Vector3();
        // This call's result is ignored; it serves to fill gtouch_t. The later calls share the
        // same ref, so the position used below is whatever the last call wrote.
        GameTouch.GetTouchPos(ref gtouch_t, 2);

        if (GameTouch.GetTouchPos(ref gtouch_t, 0))
        {
            m_l2dTouchState = L2DTouchState.TouchBegan;
        }
        // Checked after the began test, so if both report in the same frame, the end wins.
        if (GameTouch.GetTouchPos(ref gtouch_t, 1))
        {
            m_l2dTouchState = L2DTouchState.TouchEnd;
        }

        switch (m_l2dTouchState)
        {
            case L2DTouchState.NotTouch:
                break;
            case L2DTouchState.TouchBegan:
            case L2DTouchState.TouchContinue:
                var touchPos = ScreenToModelPos(gtouch_t);

                Vector2 headpos;
                if (GetHeadPosition(out headpos))
                {
                    // The offset from the head centre is divided by 200 and clamped. For example,
                    // 100 units to the right gives 0.5, and 300 units gives 1. Y is negated so
                    // that a touch above the head, at a smaller canvas y, gives a positive target.
                    float x = ((touchPos.x - headpos.x) / 200.0f);
                    x = x < -1.0 ? -1.0f : x;
                    x = x > 1.0 ? 1.0f : x;
                    float y = (-1.0f * (touchPos.y - headpos.y) / 200.0f);
                    y = y < -1.0 ? -1.0f : y;
                    y = y > 1.0 ? 1.0f : y;
                    mTargetPoint.Set(x, y);
                }

                // GameTouch.TouchStart is called only on the first frame of each touch.
                if (m_l2dTouchState == L2DTouchState.TouchBegan)
                {
                    GameTouch.TouchStart();
                }

                m_l2dTouchState = L2DTouchState.TouchContinue;
                break;
            case L2DTouchState.TouchEnd:
                touchPos = ScreenToModelPos(gtouch_t);
                // The first collision whose rectangle contains the touch is reported, and the
                // search stops there. Afterwards the gaze is reset to the centre.
                foreach (var collisionInfo in m_modelData.Collisions)
                {
                    float minX, maxX, minY, maxY;
                    GetCollisionRect(collisionInfo.PartID, out minX, out maxX, out minY, out maxY);

                    if ((minX <= touchPos.x && touchPos.x <= maxX) && (minY <= touchPos.y && touchPos.y <= maxY))
                    {
                        if (m_touchHandler != null)
                        {
                            m_touchHandler(collisionInfo.TouchPart);
                        }
                        break;
                    }
                }
                mTargetPoint.Set(0f, 0f);
                m_l2dTouchState = L2DTouchState.NotTouch;
                break;
        }
    }

    /// <summary>
    /// The z value is dropped on the way into the Vector2, and again on the way out. Without a
    /// camera, the result is the origin.
    /// </summary>
    Vector2 ScreenToModelPos(Vector2 screenPos)
    {
        if (m_camera == null) { return new Vector2(); }
        var cameraPos = m_camera.ScreenToWorldPoint(screenPos);
        var modelPos = m_inverseMatrix.MultiplyPoint(cameraPos);
        return modelPos;
    }

    /// <summary>
    /// Builds the axis-aligned bounding box of a draw data element's transformed points, which are
    /// stored as interleaved x, y pairs. The minimums start at the canvas size and the maximums at
    /// 0, so points outside the canvas are limited on those sides; points at x 100 to 300 give minX
    /// 100 and maxX 300. An unknown ID returns false with an all-zero box.
    /// </summary>
    bool GetCollisionRect(string collisionPartId, out float minX, out float maxX, out float minY, out float maxY)
    {
        minX = maxX = minY = maxY = 0;

        int li = m_live2DModel.getDrawDataIndex(collisionPartId);
        if (li < 0)
        {
            return false;
        }

        float[] pf = m_live2DModel.getTransformedPoints(li);
        minX = m_live2DModel.getCanvasWidth();
        maxX = 0;
        minY = m_live2DModel.getCanvasHeight();
        maxY = 0;

        for (int i = 0; i < pf.Length; i += 2)
        {
            minX = System.Math.Min(minX, pf[i]);
            maxX = System.Math.Max(maxX, pf[i]);
            minY = System.Math.Min(minY, pf[i + 1]);
            maxY = System.Math.Max(maxY, pf[i + 1]);
        }

        return true;
    }

    /// <summary>
    /// The centre of the first collision marked IsHead, in model coordinates; false (and the
    /// origin) when the model data has no head collision or the model lacks its part.
    /// </summary>
    bool GetHeadPosition(out Vector2 headPosition)
    {
        headPosition = Vector2.zero;
        if (m_modelData.Collisions == null)
        {
            return false;
        }
        foreach (var collisionInfo in m_modelData.Collisions)
        {
            if (!collisionInfo.IsHead)
            {
                continue;
            }
            float minX, maxX, minY, maxY;
            // A missing head part ends the search at once; later IsHead entries are not tried.
            if (!GetCollisionRect(collisionInfo.PartID, out minX, out maxX, out minY, out maxY))
            {
                return false;
            }
            headPosition = new Vector2((minX + maxX) * 0.5f, (minY + maxY) * 0.5f);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Recomputes the matrix when inspector values change, so offset edits take effect. Before the
    /// model is loaded, SetMatrix returns without doing anything.
    /// </summary>
    void OnValidate()
    {
        SetMatrix();
    }

    #region States
    /// <summary>
    /// The flag is set before the defaults are applied, because SetAccessories and PlayMotion throw
    /// while it is false.
    /// </summary>
    void State_Initialize()
    {
        m_audioSource = gameObject.GetComponent<AudioSource>();
        Initialize();
        m_modelInitialized = true;
        m_currentState = State_SetDefault;
    }

    void State_SetDefault()
    {
        // The hair style applies its own colour, and then the default colour index overrides it if
        // that index is valid.
        SetHairStyle(m_modelData.DefaultHairStyleIndex);
        SetHairColor(m_modelData.DefaultHairColorIndex);
        SetAccessories(m_modelData.DefaultAccessoryCodes);
        // The motion is played before the dress because SetDress reapplies the pose of
        // m_currentMotionIndex, which has to name a defined motion. Until a dress is set,
        // PlayMotion's pose lookup uses the default dress through CurrentDress.
        PlayMotion(1);
        SetDress(m_modelData.DefaultDressIndex);

        m_partsInitialized = true;
        m_currentState = UpdateModel;
    }

    /// <summary>
    /// Reloads the released model and reapplies the selections saved in the m_current fields.
    /// Initialize's LoadTextures already uses the saved colour, dress and accessories.
    /// </summary>
    void State_ReloadModel()
    {
        Initialize();
        // Captured first because SetHairStyle applies the style's own colour, which replaces
        // m_currentHairColor.
        var hairColor = m_currentHairColor;
        SetHairStyle(m_currentHairStyle);
        SetHairColor(hairColor);
        SetAccessories(m_currentAccessories);
        PlayMotion(m_currentMotionIndex);
        SetDress(m_currentDress);
        m_currentState = UpdateModel;
    }
    #endregion

    #region Public
    /// <summary>
    /// Per-frame step: apply the layer once, update motion, set lip sync, add the gaze offsets,
    /// advance fades, update the model and draw it.
    /// </summary>
    public void UpdateModel()
    {
        if (!m_isSetLayer)
        {
            if (!string.IsNullOrEmpty(m_layer))
            {
                m_live2DModel.setLayer(LayerMask.NameToLayer(m_layer));
                gameObject.layer = LayerMask.NameToLayer(m_layer);
            }
            else
            {
                m_live2DModel.setLayer(gameObject.layer);
            }

            m_isSetLayer = true;
        }

        // update motion
        m_motionManager.updateParam(m_live2DModel);

        // Once the clip stops playing, lip sync is switched off.
        if (m_isPlayed && !m_audioSource.isPlaying)
        {
            m_isPlayed = false;
        }

        // update lipsync
        if (m_isPlayed && m_audioManager != null && m_audioSource.clip != null)
        {
            m_audioManager.Update();
            var v = m_audioManager.getLipSyncValue();
            // The lip-sync value is scaled by 20 before it is written to the mouth-open parameter.
            m_live2DModel.setParamFloat("PARAM_MOUTH_OPEN_Y", v * 20f);
        }

        mTargetPoint.update();
        float fDragX = mTargetPoint.getX();
        float fDragY = mTargetPoint.getY();
        // The third argument is the weight that scales the value. With a target of (0.5, 0.5), the
        // angles move by +15 on X and +15 on Y, angle Z by -7.5, and body X by 5.
        m_live2DModel.addToParamFloat("PARAM_ANGLE_X", fDragX * 30, 1);
        m_live2DModel.addToParamFloat("PARAM_ANGLE_Y", fDragY * 30, 1);
        m_live2DModel.addToParamFloat("PARAM_ANGLE_Z", (fDragX * fDragY) * -30, 1);
        m_live2DModel.addToParamFloat("PARAM_BODY_X", fDragX, 10);
        m_live2DModel.addToParamFloat("PARAM_EYE_BALL_X", fDragX, 1);
        m_live2DModel.addToParamFloat("PARAM_EYE_BALL_Y", fDragY, 1);

        // change opacity
        FadeParts();

        // update parameters
        m_live2DModel.update();

        // draw
        if (IsVisible)
        {
            // The matrix is rebuilt before each draw, so transform changes are followed and the
            // inverse used for touches stays current.
            SetMatrix();
            m_live2DModel.draw();
        }
    }

    /// <summary>
    /// Rebuilds the model right away instead of waiting for the next frame, then runs Update so it
    /// is drawn in this call. Before full initialization, only Initialize runs, and the state
    /// machine keeps its current state.
    /// </summary>
    public void ForceRedraw()
    {
        if (m_live2DModel != null)
        {
            m_live2DModel.releaseModel();
        }
        if (IsInitialized)
        {
            State_ReloadModel();
        }
        else
        {
            Initialize();
        }
        Update();
    }
    #endregion

    #region Privates
    /// <summary>
    /// Loads the model from its bytes. The part ID unions are computed before any Set method runs,
    /// because those methods hide parts by difference from them. A new MotionQueueManager drops any
    /// queued motion.
    /// </summary>
    void Initialize()
    {
        Live2D.init();
        m_live2DModel = Live2DModelUnity.loadModel(m_modelData.L2DModel.bytes);

        if (!string.IsNullOrEmpty(m_layer))
        {
            m_live2DModel.setLayer(LayerMask.NameToLayer(m_layer));
            gameObject.layer = LayerMask.NameToLayer(m_layer);
        }
        else
        {
            m_live2DModel.setLayer(gameObject.layer);
        }

        m_motionPartsIDs = GetMotionPartsIDs();
        m_hairPartsIDs = GetHairPartsIDs();
        m_dressPartsIDs = GetDressPartsIDs();

        LoadTextures();

        m_live2DModel.setRenderMode(1);

        m_motionManager = new MotionQueueManager();

        SetMatrix();
    }
    /// <summary>
    /// Releases the model now; the reload itself happens in State_ReloadModel on the next Update.
    /// The layer is applied again once the reload is done.
    /// </summary>
    public void ReloadModel()
    {
        m_isSetLayer = false;
        m_live2DModel.releaseModel();
        m_currentState = State_ReloadModel;
    }

    /// <summary>
    /// Ortho here spans two canvas units on each axis, so one canvas unit maps to one local unit.
    /// The window is centred on (width/2 + XOffset, height/2 + YOffset), and y is flipped because
    /// bottom is larger than top. For example, an 800x1200 canvas with the default offsets is
    /// centred on (796, 930). The transform's world matrix is applied on top.
    /// </summary>
    void SetMatrix()
    {
        if (m_live2DModel == null)
        {
            return;
        }

        float croppedWidth = m_live2DModel.getCanvasWidth();
        float croppedHeight = m_live2DModel.getCanvasHeight();

        Matrix4x4 proj = Matrix4x4.Ortho(
            croppedWidth / 2f - 1f + m_modelTransform.XOffset,
            croppedWidth / 2f + 1f + m_modelTransform.XOffset,
            croppedHeight / 2f + 1f + m_modelTransform.YOffset,
            croppedHeight / 2f - 1f + m_modelTransform.YOffset,
            -0.5f, 0.5f
        );
        var world = this.gameObject.transform.localToWorldMatrix;
        Matrix4x4 live3DMtx = world * proj;

        m_live2DModel.setMatrix(live3DMtx);
        m_inverseMatrix = live3DMtx.inverse;
    }

    /// <summary>
    /// Reloads every base texture by name, then overrides slots. Precedence is hair colour, then
    /// dress, then accessory, so if a hair colour and a dress both claim slot 2, the hair texture
    /// wins.
    /// </summary>
    void LoadTextures()
    {
        m_modelData.Textures = GetLive2DTextures(m_modelData.TextureNames);

        var textureCount = m_modelData.Textures.Count;
        for (int i = 0; i < textureCount; i++)
        {
            var tex = m_modelData.Textures[i];

            if (m_currentHairColor != null && m_currentHairColor.HairColorTexture.Index == i)
            {
                tex = m_currentHairColor.HairColorTexture.Texture;
            }
            else if (m_currentDress != null && m_currentDress.DressTexture.Index == i)
            {
                tex = m_currentDress.DressTexture.Texture;
            }
            else if (m_currentAccessories != null)
            {
                var acc = GetAccessoryByTextureIndex(i);
                if (acc != null)
                {
                    tex = acc.AccessoryTexture.Texture;
                }
            }

            m_live2DModel.setTexture(i, tex);
        }
    }

    /// <summary>
    /// Returns one texture per name in the same order, so list position equals texture slot.
    /// </summary>
    List<Texture2D> GetLive2DTextures(List<string> textureNames)
    {
        var textures = new List<Texture2D>(textureNames.Count);
        foreach (string name in textureNames)
        {
            textures.Add(PersistentAssetLoader.GetLive2DTexture(name));
        }
        return textures;
    }

    /// <summary>
    /// Does nothing outside play mode. It throws before initialization or for an undefined index.
    /// The motion loops, has no fade in or fade out, and replaces the motion shown. Clearing the
    /// clip stops lip sync until a new clip is assigned.
    /// </summary>
    public void PlayMotion(int motionIndex = 1, bool withVoice = false)
    {
        if (!Application.isPlaying) { return; }

        if (!m_modelInitialized)
        {
            throw new Belrador.System.Exception.ApplicationError("model not initialized.");
        }

        var motion = m_modelData.GetMotion(motionIndex);
        if (motion == null)
        {
            throw new Belrador.System.Exception.ApplicationError("指定された番号のモーションは定義されていません index:" + motionIndex);
        }

        m_motion = Live2DMotion.loadMotion(motion.L2DMotion.bytes);
        m_motion.setFadeIn(0);
        m_motion.setFadeOut(0);
        m_motion.setLoop(true);
        int motionNo = m_motionManager.startMotion(m_motion, false);
        DebugCommon.Trace("***** play motion no : " + motionNo);

        m_currentMotionIndex = motionIndex;

        PartsToggleByMotion(m_currentMotionIndex);

        m_audioSource.clip = null;
    }

    /// <summary>
    /// Hides every accessory's parts, then shows each accessory whose code was requested. Unknown
    /// codes are skipped, and duplicate codes add an accessory only once. m_currentAccessories
    /// follows the order of the model data, not the order of the request.
    /// </summary>
    public void SetAccessories(List<string> accessoryCodes)
    {
        ClearAccessories();

        if (!m_modelInitialized)
        {
            throw new Belrador.System.Exception.ApplicationError("Live2D model is not initialized.");
        }

        m_currentAccessories.Clear();
        foreach (var accessory in m_modelData.Accessories)
        {
            if (accessoryCodes.Contains(accessory.Code))
            {
                foreach (string id in accessory.AccessoryPartsIDs)
                {
                    ShowParts(id);
                }
                m_currentAccessories.Add(accessory);
            }
        }

        LoadTextures();
    }

    /// <summary>
    /// The codes are copied into a new list first, because the overload that takes codes clears
    /// m_currentAccessories, which may be the list passed in here.
    /// </summary>
    void SetAccessories(List<Live2DModelData.AccessoryInfo> accessories)
    {
        var codes = accessories.Select(acc => acc.Code).ToList();
        SetAccessories(codes);
    }

    public List<string> GetAccessories()
    {
        return m_currentAccessories.ConvertAll(acc => acc.Code);
    }

    public Vector2 GetCanvasSize()
    {
        return new Vector2(m_live2DModel.getCanvasWidth(), m_live2DModel.getCanvasHeight());
    }

    /// <summary>
    /// Returns the first current accessory whose texture targets the given slot, or null.
    /// </summary>
    Live2DModelData.AccessoryInfo GetAccessoryByTextureIndex(int index)
    {
        return m_currentAccessories.Find(acc => acc.AccessoryTexture.Index == index);
    }

    /// <summary>
    /// Shows the body parts of the motion's pose and hides every other pose part. Poses_v2 takes
    /// priority when it is non-empty. For example, if the pose lists A and B and the union of pose
    /// parts is A, B and C, then C is hidden and A and B are shown.
    /// </summary>
    void PartsToggleByMotion(int motionIndex)
    {
        int poseIndex = m_modelData.GetMotion(motionIndex).PoseIndex;
        if (poseIndex < 0)
        {
            return;
        }

        List<string> visibleIDs = null;

        if (m_modelData.Poses_v2 != null && 0 < m_modelData.Poses_v2.Count)
        {
            Live2DModel.Live2DModelData.Pose_v2 pose = m_modelData.Poses_v2[poseIndex];
            // CurrentDress falls back to the default dress when none has been set yet.
            var dressPartsIndex = CurrentDress.DressPartsIndex;
            var partsIDs = pose.BodyPartsBlongsDressParts[dressPartsIndex].PartsIDs;
            visibleIDs = partsIDs.ToList();
        }
        else
        {
            visibleIDs = m_modelData.Poses[poseIndex].PartsIDs.ToList();
        }

        var hideIDs = m_motionPartsIDs.Except(visibleIDs).ToList();

        HideParts(hideIDs);
        ShowParts(visibleIDs);
    }

    /// <summary>
    /// Polls the motion every frame until it finishes, then waits one more second before calling
    /// back.
    /// </summary>
    IEnumerator WaitForMotionFinished(int motionNo, Action callback)
    {
        while (!m_motionManager.isFinished(motionNo))
        {
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        callback();
    }

    /// <summary>
    /// Hides the parts of every accessory defined in the model data, whether it is selected or not.
    /// </summary>
    void ClearAccessories()
    {
        if (!m_modelInitialized)
        {
            throw new Belrador.System.Exception.ApplicationError("Live2D model is not initialized.");
        }

        for (int i = 0; i < m_modelData.Accessories.Count; i++)
        {
            foreach (string id in m_modelData.Accessories[i].AccessoryPartsIDs)
            {
                HideParts(id);
            }
        }
    }

    void ShowParts(List<string> ids)
    {
        foreach (string id in ids)
        {
            ShowParts(id);
        }
    }
    void ShowParts(string id)
    {
        m_live2DModel.setPartsOpacity(id, 1f);
    }

    void HideParts(List<string> ids)
    {
        foreach (string id in ids)
        {
            HideParts(id);
        }
    }
    /// <summary>
    /// Sets the opacity to zero immediately. An m_fadeParts entry for the same part still runs, and
    /// FadeParts overwrites this opacity on the next frame.
    /// </summary>
    void HideParts(string id)
    {
        DebugCommon.Trace("Hide parts : " + id);
        m_live2DModel.setPartsOpacity(id, 0f);
    }

    /// <summary>
    /// Negative indexes are ignored; an index past the end throws from the list indexer.
    /// </summary>
    public void SetHairStyle(int hairStyleIndex)
    {
        if (hairStyleIndex < 0) { return; }
        SetHairStyle(m_modelData.HairStyles[hairStyleIndex]);
    }

    /// <summary>
    /// Shows the style's parts and hides every other hair part. The style's HairColor enum value is
    /// then used as a HairColors index: Gold is 0 and Black is 4, and an out-of-range value changes
    /// nothing.
    /// </summary>
    void SetHairStyle(Live2DModelData.HairStyleInfo hairStyle)
    {
        if (hairStyle == null) { return; }

        var visibleIDs = hairStyle.HairStylePartsIDs;
        var hideIDs = m_hairPartsIDs.Except(visibleIDs).ToList();

        ShowParts(visibleIDs);
        HideParts(hideIDs);

        SetHairColor((int)hairStyle.HairColor);

        m_currentHairStyle = hairStyle;
    }

    /// <summary>
    /// An unknown code gives -1 from FindIndex, which is ignored. A null code selects the default
    /// style.
    /// </summary>
    public void SetHairStyle(string hairStyleCode)
    {
        if (hairStyleCode != null)
        {
            var hairStyleIndex = m_modelData.HairStyles.FindIndex(styleInfo => styleInfo.Code == hairStyleCode);
            SetHairStyle(hairStyleIndex);
        }
        else
        {
            SetHairStyle(m_modelData.DefaultHairStyleIndex);
        }
    }

    /// <summary>
    /// Out-of-range indexes, including -1, leave the colour unchanged.
    /// </summary>
    public void SetHairColor(int hairColorIndex)
    {
        if (hairColorIndex < 0 || hairColorIndex >= m_modelData.HairColors.Count)
        {
            return;
        }
        SetHairColor(m_modelData.HairColors[hairColorIndex]);
    }
    void SetHairColor(Live2DModelData.HairColorInfo hairColor)
    {
        if (hairColor == null)
        {
            return;
        }

        m_currentHairColor = hairColor;
        LoadTextures();
    }

    /// <summary>
    /// An unknown name gives -1, so the colour stays as it is.
    /// </summary>
    public void SetHairColor(string hairColorName)
    {
        var hairColorInfoIndex = m_modelData.HairColors.FindIndex(styleInfo => styleInfo.Name == hairColorName);
        SetHairColor(hairColorInfoIndex);
    }

    /// <summary>
    /// An unknown code logs an error and keeps the current dress. A null code logs an error and
    /// applies the default dress.
    /// </summary>
    public void SetDress(string dressCode)
    {
        if (dressCode != null)
        {
            var dressIndex = m_modelData.Dresses.FindIndex(dressInfo => dressInfo.Code == dressCode);
            if (dressIndex < 0)
            {
                Debug.LogError("指定のドレスがL2Dモデルに定義されていません。 : " + dressCode);
                return;
            }
            SetDress(dressIndex);
        }
        else
        {
            Debug.LogError("ドレスCodeが null のためデフォルトドレスを選択します");
            SetDress(m_modelData.DefaultDressIndex);
        }
    }

    /// <summary>
    /// Negative indexes are ignored; an index past the end throws from the list indexer.
    /// </summary>
    public void SetDress(int dressIndex)
    {
        if (dressIndex < 0) { return; }
        var dress = m_modelData.Dresses[dressIndex];
        SetDress(dress);
    }
    /// <summary>
    /// Shows the dress group's parts, hides the other dress parts, and records the dress. The pose
    /// is then reapplied because Pose_v2 body parts depend on the dress, and the textures are
    /// rebuilt for the dress slot.
    /// </summary>
    void SetDress(Live2DModelData.DressInfo dressInfo)
    {
        if (dressInfo == null) { return; }

        var dressPartsIndex = dressInfo.DressPartsIndex;
        var visibleIDs = m_modelData.DressParts[dressPartsIndex].DressPartsIDs;
        var hideIDs = m_dressPartsIDs.Except(visibleIDs).ToList();

        ShowParts(visibleIDs);
        HideParts(hideIDs);
        m_currentDress = dressInfo;

        PartsToggleByMotion(m_currentMotionIndex);

        LoadTextures();
    }

    /// <summary>
    /// Uses the default dress until one has been set, so the pose lookup works before SetDress
    /// runs.
    /// </summary>
    Live2DModelData.DressInfo CurrentDress
    {
        get
        {
            if (m_currentDress == null)
            {
                return m_modelData.Dresses[m_modelData.DefaultDressIndex];
            }
            else
            {
                return m_currentDress;
            }
        }
    }

    /// <summary>
    /// Moves each fading part's opacity by deltaTime × 3 toward its end value. At 60 frames per
    /// second, each step is 0.05, so a fade from 0 reaches 1 in 20 frames. Finished parts are
    /// collected and removed after the loop, because a dictionary cannot be changed while it is
    /// being enumerated.
    /// </summary>
    void FadeParts()
    {
        if (m_fadeParts.Count == 0)
        {
            return;
        }

        var finished = new List<string>();

        foreach (var pairs in m_fadeParts)
        {
            DebugCommon.Trace("*** fade : " + pairs.Key);

            var partsID = pairs.Key;
            var info = pairs.Value;
            var v = info.CurrentValue;
            if (info.Direction)
            {//*** increment 
                v += Time.deltaTime * FADE_SPEED;
                if (v >= 1)
                {
                    v = 1;
                    finished.Add(partsID);
                }
            }
            else
            {//*** decrement
                v -= Time.deltaTime * FADE_SPEED;
                if (v <= 0)
                {
                    v = 0;
                    finished.Add(partsID);
                }
            }

            info.CurrentValue = v;
            m_live2DModel.setPartsOpacity(partsID, v);
        }

        foreach (var partsID in finished)
        {
            m_fadeParts.Remove(partsID);
        }
    }
    /// <summary>
    /// Starts a fade-in, or turns an existing fade around, from the part's present opacity. The
    /// opacity itself changes only in FadeParts.
    /// </summary>
    void FadeInParts(List<string> targetPartsIDs)
    {
        foreach (var partsID in targetPartsIDs)
        {
            DebugCommon.Trace("*** FadeIN: " + partsID);

            if (m_fadeParts.ContainsKey(partsID))
            {
                m_fadeParts[partsID].CurrentValue = m_live2DModel.getPartsOpacity(partsID);
                m_fadeParts[partsID].Direction = true;
            }
            else
            {
                m_fadeParts[partsID] = new FadeInfo()
                {
                    CurrentValue = m_live2DModel.getPartsOpacity(partsID),
                    Direction = true
                };
            }
        }
    }
    void FadeOutParts(List<string> targetPartsIDs)
    {
        foreach (var partsID in targetPartsIDs)
        {
            DebugCommon.Trace("*** FadeOUT: " + partsID);

            if (m_fadeParts.ContainsKey(partsID))
            {
                m_fadeParts[partsID].CurrentValue = m_live2DModel.getPartsOpacity(partsID);
                m_fadeParts[partsID].Direction = false;
            }
            else
            {
                // Direction is left at false, which makes this a fade-out.
                m_fadeParts[partsID] = new FadeInfo()
                {
                    CurrentValue = m_live2DModel.getPartsOpacity(partsID)
                };
            }
        }
    }

    /// <summary>
    /// Union of all pose part IDs, with duplicates removed. It uses the same source choice as
    /// PartsToggleByMotion, so the hide set matches the poses in use.
    /// </summary>
    List<string> GetMotionPartsIDs()
    {
        var parts = new List<string>();

        if (m_modelData.Poses_v2 != null && 0 < m_modelData.Poses_v2.Count)
        {
            foreach (var pose in m_modelData.Poses_v2)
            {
                foreach (var info in pose.BodyPartsBlongsDressParts)
                {
                    foreach (string id in info.PartsIDs)
                    {
                        parts.Add(id);
                    }
                }
            }
        }
        else
        {
            foreach (Live2DModel.Live2DModelData.Pose pose in m_modelData.Poses)
            {
                foreach (string id in pose.PartsIDs)
                {
                    parts.Add(id);
                }
            }
        }

        var distinctParts = parts.Distinct().ToList();

        return distinctParts;
    }

    /// <summary>
    /// Union of every hair style's part IDs; SetHairStyle hides all of these except the chosen
    /// style's parts.
    /// </summary>
    List<string> GetHairPartsIDs()
    {
        var parts = new List<string>();

        foreach (var hairStyle in m_modelData.HairStyles)
        {
            foreach (string id in hairStyle.HairStylePartsIDs)
            {
                parts.Add(id);
            }
        }

        var distinctParts = parts.Distinct().ToList();

        return distinctParts;
    }

    /// <summary>
    /// Union of every dress group's part IDs; SetDress hides all of these except the chosen group's
    /// parts.
    /// </summary>
    List<string> GetDressPartsIDs()
    {
        var parts = new List<string>();

        foreach (var hairStyle in m_modelData.DressParts)
        {
            foreach (string id in hairStyle.DressPartsIDs)
            {
                parts.Add(id);
            }
        }

        var distinctParts = parts.Distinct().ToList();

        return distinctParts;
    }
    #endregion
}
