using UnityEngine;

/// <summary>
/// Camera controller on the main camera: drag pans, pinch or mouse wheel zooms. Scripted camera
/// moves write fieldOfView and m_CameraOffset when they end, so the controller carries on from there.
/// </summary>
public class GestureControl : MonoBehaviour
{
    /// <summary>
    /// PC: mouse drag and wheel instead of touch. Game also reads it to take mouse clicks.
    /// </summary>
    public bool useMouse;

    /// <summary>
    /// While set (delivery minigame) the camera is left to the tweens.
    /// </summary>
    public bool isMidwifery;

    public float fieldOfView;

    public Vector3 m_CameraOffset;

    public float minFieldOfView = 5f;

    public float maxFieldOfView = 40f;

    //每像素移动的距离 乘以 fieldOfView
    public float dragSpeed = 0.002f;

    public float zoomSpeed = 20f;

    public float pinchSpeed = 0.05f;

    private Camera m_Camera;

    private Vector3 lastMousePos;

    /// <summary>
    /// The game clock waits for Game.m_Camera (Game.Update), and this is what sets it.
    /// </summary>
    void Awake()
    {
        m_Camera = GetComponent<Camera>();
        Game.m_Camera = m_Camera;
        // Taken here, before any Start, so that Guide.Start's own values are not overwritten.
        fieldOfView = m_Camera.fieldOfView;
        m_CameraOffset = transform.position;
    }

    void Update()
    {
        if (isMidwifery)
        {
            return;
        }
        Vector3 drag = Vector3.zero;
        float zoom = 0;
        if (useMouse)
        {
            if (Input.GetMouseButtonDown(0))
            {
                lastMousePos = Input.mousePosition;
            }
            if (Input.GetMouseButton(0))
            {
                drag = Input.mousePosition - lastMousePos;
                lastMousePos = Input.mousePosition;
            }
            zoom = Input.GetAxis("Mouse ScrollWheel") * zoomSpeed;
        }
        else if (Input.touchCount == 1)
        {
            drag = Input.GetTouch(0).deltaPosition;
        }
        else if (Input.touchCount == 2)
        {
            Vector3 p0 = Input.GetTouch(0).position;
            Vector3 p1 = Input.GetTouch(1).position;
            // Finger distance now and one frame ago; spreading the fingers zooms in.
            float before = Vector3.Distance(p0 - (Vector3)Input.GetTouch(0).deltaPosition, p1 - (Vector3)Input.GetTouch(1).deltaPosition);
            zoom = (Vector3.Distance(p0, p1) - before) * pinchSpeed;
        }
        if (zoom != 0)
        {
            fieldOfView = Mathf.Clamp(fieldOfView - zoom, minFieldOfView, maxFieldOfView);
        }
        // The scene follows the finger: screen x/y move the camera along world x/z.
        m_CameraOffset = m_CameraOffset - dragSpeed * fieldOfView * new Vector3(drag.x, 0, drag.y);
        m_Camera.fieldOfView = fieldOfView;
        transform.position = m_CameraOffset;
    }
}
