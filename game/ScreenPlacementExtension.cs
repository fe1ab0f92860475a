/*
 * Extension methods that move a GameObject or Transform to one of nine screen anchors, optionally
 * inset by a pixel offset. Every overload forwards to DoScreenPlacement, filling in a zero offset
 * and Camera.main when those arguments are left out. The anchor becomes a screen point, which is
 * projected into the world at a depth taken from the z gap between the target and the camera.
 */
using UnityEngine;


public static class ScreenPlacementExtension
{
    public static void ScreenPlacement(this GameObject target, ScreenPosition position)
    {
        DoScreenPlacement(target.transform, position, new Vector2(0, 0), Camera.main);
    }

    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Camera renderingCamera)
    {
        DoScreenPlacement(target.transform, position, new Vector2(0, 0), renderingCamera);
    }

    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
    }

    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position)
    {
        DoScreenPlacement(target.transform, position, new Vector2(0, 0), Camera.main);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position, Camera renderingCamera)
    {
        DoScreenPlacement(target.transform, position, new Vector2(0, 0), renderingCamera);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
    }

    static void DoScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
      

        Vector3 targetPoint = Vector3.zero;
        // This z gap serves as the view depth, as it does for a camera looking along world z. For
        // example, a camera at z -10 and a target at z 0 give a depth of 10.
        float distanceFromCamera = -renderingCamera.transform.position.z + target.position.z;

        // Screen coordinates start at the lower left. Offsets push inward from the named edges: x
        // from the left or right edge, and y down from the top or up from the bottom. The middle
        // column adds x to the right of centre, and the middle row subtracts y below centre. On a
        // 1920x1080 screen, UpperRight with (20, 30) gives (1900, 1050), and Middle with (20, 30)
        // gives (980, 510).
        switch (position)
        {
            case ScreenPosition.UpperLeft:
                targetPoint = renderingCamera.ScreenToWorldPoint(new Vector3( pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distanceFromCamera));
                break;

            case ScreenPosition.UpperMiddle:
                // Screen.width / 2 uses integer division, so an odd width of 1921 gives a centre
                // of 960.
                targetPoint = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distanceFromCamera));
                break;

            case ScreenPosition.UpperRight:
                targetPoint = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distanceFromCamera));
                break;

            case ScreenPosition.Left:
                targetPoint = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distanceFromCamera));
                break;

            case ScreenPosition.Middle:
                targetPoint = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distanceFromCamera));
                break;

            case ScreenPosition.Right:
                targetPoint = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distanceFromCamera));
                break;

            case ScreenPosition.LowerLeft:
                targetPoint = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, pixelsFromEdge.y, distanceFromCamera));
                break;

            case ScreenPosition.LowerMiddle:
                targetPoint = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, pixelsFromEdge.y, distanceFromCamera));
                break;

            case ScreenPosition.LowerRight:
                targetPoint = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, pixelsFromEdge.y, distanceFromCamera));
                break;
        }

        // If no case matches, targetPoint stays Vector3.zero and the object moves to the world
        // origin.
        target.transform.position = targetPoint;
    }

  
}
