/*
 * Toggles the menu with M or joystick button 5 and drives an overhead orthographic camera each
 * frame. With the menu open, the camera centres on the midpoint between the first and last
 * ObjectID found and fills the screen. With it closed, the camera follows the main camera as a
 * quarter-size corner view. Size, position, viewport and yaw all ease toward their targets at rate
 * 10 per second.
 */
using UnityEngine;
using ModTool.Interface;

public class PauseDetection : ModBehaviour
{
    public bool MenuActive = false;
    public GameObject[] MenuCanvas;
    public GameObject SpawnerCamera;

    public ObjectID[] SpawnedRoomIds;

    public float PointsDist;
    public float NewOrthSize;
    private float TempSize;
    private float TempPosX;
    private float TempPosZ;
    private float NewPosX;
    private float NewPosZ;
    private float TempRot;
    private float NewRot;

    private Vector2 ViewportRect;
    private Vector2 TempViewportRect;

    public LayerMask CameraMask;

    public void HideMenu()
    {
        MenuActive = false;
    }

    void Update()
    {
        // Below 0.2 time scale the cursor is shown. Above 0.7 with the menu closed it is hidden,
        // and between the two it keeps its last state.
        if (Time.timeScale < 0.2f)
        {
            Cursor.visible = true;
        }

        if (Input.GetKeyDown(KeyCode.M) || Input.GetKeyDown(KeyCode.JoystickButton5))
        {
            MenuActive = !MenuActive;
        }

        for (int i = 0; i < MenuCanvas.Length; i++)
        {
            // Canvases show only when the menu is on and time scale is above 0.2, so turning the
            // menu on while paused leaves them hidden.
            if (MenuActive && Time.timeScale > 0.2f)
            {
                MenuCanvas[i].SetActive(true);
                
                Cursor.visible = true;
                
            }
            else
            {
                MenuCanvas[i].SetActive(false);
                
            }
        }

        if(Time.timeScale > 0.7f && !MenuActive)
        {
            Cursor.visible = false;
        }

        SpawnedRoomIds = FindObjectsOfType<ObjectID>();

        // Distance between the first and last ObjectID found this frame. It becomes the zoom
        // target while the menu is open.
        PointsDist = Vector3.Distance(SpawnedRoomIds[0].transform.position, SpawnedRoomIds[SpawnedRoomIds.Length - 1].transform.position);

        if (MenuActive)
        {
            TempSize = PointsDist;
            TempPosX = Mathf.Lerp(SpawnedRoomIds[0].transform.position.x, SpawnedRoomIds[SpawnedRoomIds.Length - 1].transform.position.x, 0.5f);
            TempPosZ = Mathf.Lerp(SpawnedRoomIds[0].transform.position.z, SpawnedRoomIds[SpawnedRoomIds.Length - 1].transform.position.z, 0.5f);

            TempViewportRect = new Vector2(1f, 1f);
            TempRot = 0;
            
        }
        else
        {
            TempSize = 100;
            TempPosX = Camera.main.transform.position.x;
            TempPosZ = Camera.main.transform.position.z;

            TempViewportRect = new Vector2(0.25f, 0.25f);
            TempRot = Camera.main.transform.eulerAngles.y;
        }

        NewOrthSize = Mathf.Lerp(NewOrthSize, TempSize, Time.deltaTime * 10);
        NewPosX = Mathf.Lerp(NewPosX, TempPosX, Time.deltaTime * 10);
        NewPosZ = Mathf.Lerp(NewPosZ, TempPosZ, Time.deltaTime * 10);
        ViewportRect = Vector2.Lerp(ViewportRect, TempViewportRect, Time.deltaTime * 10);
        NewRot = Mathf.LerpAngle(NewRot, TempRot, Time.deltaTime * 10);

        SpawnerCamera.transform.eulerAngles = new Vector3(90, NewRot, 0); //Camera Rotation

        // The clamp keeps the size between 100 and 1100, so a zoom target of 40 still gives size
        // 100.
        SpawnerCamera.GetComponent<Camera>().orthographicSize = Mathf.Clamp(NewOrthSize, 100, 1100); //Camera Zoom

        SpawnerCamera.GetComponent<Camera>().rect = new Rect(0f, 0f, ViewportRect.x, ViewportRect.y); //map boundaries

        SpawnerCamera.transform.position = new Vector3(NewPosX, 20f, NewPosZ);

        Camera.main.cullingMask = CameraMask; //Change it to be able to see everything or not
    }
}
