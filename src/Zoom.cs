using UnityEngine;

/// <summary>
/// On the main camera. While canZoom the player zooms the orthographic camera in (down to minSize) and out (up to its
/// start size) with the scroll wheel, and pans it by dragging within the start view; a drag sets wasDrag, so that
/// its release is not taken for a tap.
/// </summary>
public class Zoom : MonoBehaviour
{
    public static bool canZoom;
    public static bool wasDrag;

    public float minSize = 2f;
    public float zoomSpeed = 1f;

    static Camera cam;
    static float startSize;
    static Vector3 startPosition;
    Vector3 lastPointer;

    void Awake()
    {
        cam = GetComponent<Camera>();
        startSize = cam.orthographicSize;
        startPosition = transform.position;
    }

    public static void ResetCamSize()
    {
        cam.orthographicSize = startSize;
        cam.transform.position = startPosition;
    }

    void Update()
    {
        if (!canZoom)
        {
            return;
        }
        if (Input.mouseScrollDelta.y != 0)
        {
            cam.orthographicSize = Mathf.Clamp(cam.orthographicSize - Input.mouseScrollDelta.y * zoomSpeed, minSize, startSize);
            Pan(Vector3.zero);
        }
        if (Input.GetMouseButtonDown(0))
        {
            wasDrag = false;
            lastPointer = cam.ScreenToWorldPoint(Input.mousePosition);
        }
        else if (Input.GetMouseButton(0))
        {
            Vector3 pointer = cam.ScreenToWorldPoint(Input.mousePosition);
            if (Vector2.Distance(pointer, lastPointer) > 0.01f)
            {
                wasDrag = true;
                Pan(lastPointer - pointer);
                lastPointer = cam.ScreenToWorldPoint(Input.mousePosition);
            }
        }
    }

    void Pan(Vector3 delta)
    {
        float maxY = startSize - cam.orthographicSize;
        float maxX = maxY * Screen.width / Screen.height;
        Vector3 p = transform.position + delta;
        transform.position = new Vector3(Mathf.Clamp(p.x, startPosition.x - maxX, startPosition.x + maxX), Mathf.Clamp(p.y, startPosition.y - maxY, startPosition.y + maxY), startPosition.z);
    }
}
