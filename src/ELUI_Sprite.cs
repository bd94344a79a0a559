/*
 * Keeps a four-vertex quad mesh on the object, centred on its origin and sized by Size, with white
 * vertex colours and UVs that span the whole texture. Awake finds or adds the MeshFilter and
 * MeshRenderer, reuses or creates the shared mesh, and fills it from the position, colour and UV
 * buffers. The Update* methods rewrite those buffers and copy them to the mesh. In play mode the
 * mesh is built only in Awake. In the editor, Update reruns Awake and the three refreshes every
 * frame, so Inspector edits show at once.
 */
using UnityEngine;

[AddComponentMenu("ELUI/Sprite"), ExecuteInEditMode()]
public class ELUI_Sprite : EL_Object
{
    public Origin Origin;
    public Vector2 Size = Vector2.zero;

    private MeshFilter mFilter = null;
    private MeshRenderer mRenderer = null;
    private Mesh mMesh = null;
    private bool mIsMultiUV = false;
    private Vector3[] mPositions = null;
    private Color[] mColors = null;
    private Vector2[][] mUVs = null;


/// <summary>
/// Vertices are 0 top-left, 1 bottom-left, 2 top-right and 3 bottom-right, so triangles 0-2-1 and
/// 1-2-3 share the 1–2 diagonal and together cover the quad.
/// </summary>
static readonly int[] INDICES = new int[6] {0, 2, 1, 1, 2, 3 };


public Origin GetOrigin() {

    return Origin;
}
public void SetOrigin(Origin iOrigin) {

    Origin = iOrigin;
}
public Vector2 GetSize() {

    return Size;
}
public void SetSize(Vector2 iSize) {

    Size = iSize;
}
public float GetWidth() {

    return Size.x;
}
public void SetWidth(float iWidth) {

    Size.x = iWidth;
}
public float GetHeight() {

    return Size.y;
}
public void SetHeight(float iHeight) {

    Size.y = iHeight;
}
/// <summary>
/// Returns the live buffer, not a copy, so writes to it reach the mesh only on the next Update*
/// call.
/// </summary>
public Vector3[] GetPositions() {

    return mPositions;
}
public Vector3 GetPosition(int iIndex) {

    return mPositions[iIndex];
}
public void SetPosition(int iIndex, Vector3 iPosition) {

    mPositions[iIndex] = iPosition;
}
public Color[] GetColors() {

    return mColors;
}
public Color GetColor(int iIndex) {

    return mColors[iIndex];
}
public void SetColor(int iIndex, Color iColor) {

    mColors[iIndex] = iColor;
}
public Vector2[] GetUVs() {

    return GetUVs(0);
}
public Vector2 GetUV(int iIndex) {

    return GetUV(0, iIndex);
}
public void SetUV(int iIndex, Vector2 iUV) {

    SetUV(0, iIndex, iUV);
}
public bool IsMultiUV() {

    return mIsMultiUV;
}
public void SetMultiUV(bool iIs) {

    mIsMultiUV = iIs;
}
public Vector2[] GetUVs(int iSlot) {

    return mUVs[iSlot];
}
public Vector2 GetUV(int iSlot, int iIndex) {

    return mUVs[iSlot][iIndex];
}
public void SetUV(int iSlot, int iIndex, Vector2 iUV) {

    mUVs[iSlot][iIndex] = iUV;
}
public void UpdatePositions() {

    // With Size (4, 2), the corners land at x = ±2 and y = ±1. Only x and y are rewritten, so z
    // keeps whatever SetPosition last stored.
    mPositions[0].x = -Size.x * 0.5f;
    mPositions[0].y = Size.y * 0.5f;
    mPositions[1].x = -Size.x * 0.5f;
    mPositions[1].y = -Size.y * 0.5f;
    mPositions[2].x = Size.x * 0.5f;
    mPositions[2].y = Size.y * 0.5f;
    mPositions[3].x = Size.x * 0.5f;
    mPositions[3].y = -Size.y * 0.5f;

    mMesh.vertices = mPositions;
    mMesh.RecalculateBounds();
    mMesh.RecalculateNormals();
}
public void UpdateColors() {

    mColors[0] = Color.white;
    mColors[1] = Color.white;
    mColors[2] = Color.white;
    mColors[3] = Color.white;

    mMesh.colors = mColors;
}
public void UpdateUVs() {

    // The top vertices get v = 1 and the bottom ones v = 0, so the texture shows upright.
    mUVs[0][0].x = 0.0f; 
    mUVs[0][0].y = 1.0f;
    mUVs[0][1].x = 0.0f; 
    mUVs[0][1].y = 0.0f;
    mUVs[0][2].x = 1.0f; 
    mUVs[0][2].y = 1.0f;
    mUVs[0][3].x = 1.0f; 
    mUVs[0][3].y = 0.0f;

    mMesh.uv = mUVs[0];

    // Slot 1 is uploaded only when the multi-UV flag is set, and it holds only values written with
    // SetUV(1, …).
    if (mIsMultiUV) {

        mMesh.uv2 = mUVs[1];
    }
}
protected override void Awake() {

    mFilter = GetComponent<MeshFilter>();
    mRenderer = GetComponent<MeshRenderer>();
    mMesh = null;
    mIsMultiUV = false;
    mPositions = new Vector3[4];
    mColors = new Color[4];
    mUVs = new Vector2[2][];
    mUVs[0] = new Vector2[4];
    mUVs[1] = new Vector2[4];

    if (mFilter == null) {

        mFilter = gameObject.AddComponent<MeshFilter>();
    }


    if (mRenderer == null) {

        mRenderer = gameObject.AddComponent<MeshRenderer>();
    }


    if (mFilter.sharedMesh == null) {

        mFilter.sharedMesh = new Mesh();
    }


    mMesh = mFilter.sharedMesh;

    DontDestroyOnLoad(mMesh);

    // Clearing first drops any old triangle list before the new vertices are assigned.
    mMesh.Clear();
    mMesh.vertices = mPositions;
    mMesh.colors = mColors;
    mMesh.uv = mUVs[0];
    mMesh.uv2 = mIsMultiUV ? mUVs[1] : null;
    mMesh.triangles = INDICES;

    mMesh.RecalculateBounds();
    mMesh.RecalculateNormals();
    UpdatePositions();
    UpdateColors();
    UpdateUVs();
}
protected override void Update() {

    // In play mode this method does nothing.
    if (Application.isPlaying) {

        return;
    }


    Awake();

    UpdatePositions();
    UpdateColors();
    UpdateUVs();
}
protected virtual void OnDestroy() {

    // The mesh made in Awake is kept across loads, so it goes with the sprite.
    if (Application.isPlaying) {

        Destroy(mMesh);
    }
}
}
