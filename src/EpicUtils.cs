using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Shared helpers: text formatting, colors, enum values, clearing children, space conversion, and
/// the extensions that place, turn and move map objects relative to the beast.
/// Map objects live in the local space of the MapManager loaders, which all share one frame; the
/// beast sits at its local position there. A lane offset shifts the beast's point sideways, so
/// distances "from the beast" on a lane are measured from beast + laneOffset.
/// </summary>
public static class EpicUtils
{
    // The lanes run from the beast toward the four corner spawners: 45, 135, 225 and 315 degrees.
    private const float First_Lane_Angle = 45f;
    private const float Degrees_Between_Lanes = 90f;
    // An orbit that starts on a lane (within this fraction of a lane gap) does not count it.
    private const float Lane_Tolerance = 0.0001f;

    /// <summary>
    /// Waits in unscaled time, so it also ends while Time.timeScale is 0 (pauses, hit pauses).
    /// </summary>
    public class WaitForRealSeconds : CustomYieldInstruction
    {
        private readonly float _endTime;

        public WaitForRealSeconds(float seconds)
        {
            _endTime = Time.realtimeSinceStartup + seconds;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < _endTime; }
        }
    }

    #region Text and Colors
    /// <summary>
    /// Accepts "#RRGGBB", "#RRGGBBAA" or the same without the '#'.
    /// </summary>
    public static Color GetColorFromHex(string hex)
    {
        Color color;
        if (!hex.StartsWith("#"))
        {
            hex = "#" + hex;
        }
        if (!ColorUtility.TryParseHtmlString(hex, out color))
        {
            Debug.LogError("Invalid hex color: " + hex);
        }
        return color;
    }

    /// <summary>
    /// 1500 gives "1,500".
    /// </summary>
    public static string AddCommas(int value)
    {
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Keeps up to two decimals: 1500.5 gives "1,500.5", 2.99 gives "2.99" and 25 gives "25".
    /// </summary>
    public static string AddCommas(float value)
    {
        return value.ToString("#,0.##", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Wraps the text in a rich text color tag, e.g. "&lt;color=#D40606&gt;text&lt;/color&gt;".
    /// </summary>
    public static string AddTextColor(string text, Color color)
    {
        return AddTextColor(text, ColorUtility.ToHtmlStringRGB(color));
    }

    public static string AddTextColor(string text, string colorHex)
    {
        if (!colorHex.StartsWith("#"))
        {
            colorHex = "#" + colorHex;
        }
        return "<color=" + colorHex + ">" + text + "</color>";
    }
    #endregion

    #region General
    public static IEnumerable<T> GetEnumValues<T>()
    {
        return (T[])System.Enum.GetValues(typeof(T));
    }

    /// <summary>
    /// Destroys every child at the end of the frame; the parent itself stays.
    /// </summary>
    public static void DestroyAllChildren(GameObject parent)
    {
        if (parent == null)
        {
            return;
        }
        Transform parentTransform = parent.transform;
        for (int i = parentTransform.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(parentTransform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Hands every child back to its pool; children that came from no pool are destroyed.
    /// Recycling takes the child off the parent, so the loop runs from the last child down.
    /// </summary>
    public static void RecycleAllChildren(GameObject parent)
    {
        if (parent == null)
        {
            return;
        }
        Transform parentTransform = parent.transform;
        for (int i = parentTransform.childCount - 1; i >= 0; i--)
        {
            ObjectPool.Recycle(parentTransform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// The pointer in world space, as seen by the main camera.
    /// </summary>
    public static Vector3 GetMousePosition()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    public static Vector3 ConvertWorldPositionToLocal(this Vector3 worldPosition, Transform localSpace)
    {
        return localSpace.InverseTransformPoint(worldPosition);
    }

    /// <summary>
    /// The anchored position that puts the rect's pivot on the world position, keeping its anchors.
    /// </summary>
    public static Vector3 ConvertWorldPositionToLocal_Rect(Vector3 worldPosition, RectTransform localSpace)
    {
        Transform parent = localSpace.parent;
        Vector3 positionInParent = (parent != null) ? parent.InverseTransformPoint(worldPosition) : worldPosition;
        Vector2 shift = positionInParent - localSpace.localPosition;
        return localSpace.anchoredPosition + shift;
    }
    #endregion

    #region Beast Positioning
    private static Vector2 GetBeastLocalPosition()
    {
        GameObject beast = GameManager.instance.activeBeastObject;
        if (beast == null)
        {
            return MapManager.instance.beastLocalPosition;
        }
        return beast.transform.localPosition;
    }

    /// <summary>
    /// Moves x and y only; z holds the object's depth.
    /// </summary>
    private static void SetLocalPosition2D(GameObject go, Vector2 position)
    {
        go.transform.localPosition = new Vector3(position.x, position.y, go.transform.localPosition.z);
    }

    /// <summary>
    /// Sprites are drawn facing down (-y) at rotation 0, as the beast's own directions show.
    /// </summary>
    private static void FaceDirection(GameObject go, Vector2 direction)
    {
        if (direction == Vector2.zero)
        {
            return;
        }
        float angle = Mathf.Atan2(direction.x, -direction.y) * Mathf.Rad2Deg;
        go.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
    }

    public static void FaceBeast(this GameObject go)
    {
        go.FaceBeast(Vector2.zero);
    }

    public static void FaceBeast(this GameObject go, Vector2 laneOffset)
    {
        go.FacePosition(GetBeastLocalPosition(), laneOffset);
    }

    public static void FaceAwayFromBeast(this GameObject go)
    {
        go.FaceAwayFromBeast(Vector2.zero);
    }

    public static void FaceAwayFromBeast(this GameObject go, Vector2 laneOffset)
    {
        Vector2 lanePoint = GetBeastLocalPosition() + laneOffset;
        FaceDirection(go, (Vector2)go.transform.localPosition - lanePoint);
    }

    public static void FacePosition(this GameObject go, Vector2 position, Vector2 laneOffset)
    {
        FaceDirection(go, position + laneOffset - (Vector2)go.transform.localPosition);
    }

    public static float GetCurrentDistanceFromBeast(this GameObject go)
    {
        return Vector2.Distance(go.transform.localPosition, GetBeastLocalPosition());
    }

    /// <summary>
    /// The point at the distance from beast + laneOffset, on the line through the object's current
    /// position (its lane). An object at the same distance gets its own position back. The result
    /// already includes the lane offset.
    /// </summary>
    public static Vector2 GetPointAtDistanceFromBeast(this GameObject go, float distance)
    {
        return go.GetPointAtDistanceFromBeast(distance, Vector2.zero);
    }

    public static Vector2 GetPointAtDistanceFromBeast(this GameObject go, float distance, Vector2 laneOffset)
    {
        Vector2 lanePoint = GetBeastLocalPosition() + laneOffset;
        Vector2 direction = ((Vector2)go.transform.localPosition - lanePoint).normalized;
        return lanePoint + direction * distance;
    }

    /// <summary>
    /// Like GetPointAtDistanceFromBeast, but on the far side of the beast along the same line.
    /// </summary>
    public static Vector2 GetPointOnOtherSideOfBeast(this GameObject go, float distance, Vector2 laneOffset)
    {
        Vector2 lanePoint = GetBeastLocalPosition() + laneOffset;
        Vector2 direction = ((Vector2)go.transform.localPosition - lanePoint).normalized;
        return lanePoint - direction * distance;
    }

    /// <summary>
    /// Slides the object along its line from the beast to the given distance. Callers first put it
    /// at a spawner to choose the lane.
    /// </summary>
    public static void PlaceAtDistanceFromBeast(this GameObject go, float distance)
    {
        go.PlaceAtDistanceFromBeast(distance, Vector2.zero);
    }

    public static void PlaceAtDistanceFromBeast(this GameObject go, float distance, Vector2 laneOffset)
    {
        SetLocalPosition2D(go, go.GetPointAtDistanceFromBeast(distance, laneOffset));
    }

    /// <summary>
    /// Keeps the current distance and sets the angle around the beast in degrees, counter-clockwise
    /// from straight above it (0 is above, 90 is left).
    /// </summary>
    public static void PlaceAtAngleAroundBeast(this GameObject go, float angle)
    {
        float distance = go.GetCurrentDistanceFromBeast();
        float radians = angle * Mathf.Deg2Rad;
        Vector2 offset = new Vector2(-Mathf.Sin(radians), Mathf.Cos(radians)) * distance;
        SetLocalPosition2D(go, GetBeastLocalPosition() + offset);
    }

    /// <summary>
    /// Moves toward position + laneOffset by speed units per second, landing exactly on it.
    /// </summary>
    public static void MoveTowardsPosition(this GameObject go, Vector2 position, Vector2 laneOffset, float speed)
    {
        Vector2 target = position + laneOffset;
        SetLocalPosition2D(go, Vector2.MoveTowards(go.transform.localPosition, target, speed * Time.deltaTime));
    }

    public static void MoveTowardsBeast(this GameObject go, Vector2 laneOffset, float speed)
    {
        go.MoveTowardsPosition(GetBeastLocalPosition(), laneOffset, speed);
    }

    /// <summary>
    /// Moves along the circle of the given radius around the beast, speed units of arc per second
    /// (so the speed matches walking speeds). An object off the circle is put on it at its current
    /// angle. didIntersectLane is true on the frame the object reaches or passes one of the four
    /// lanes; the lane it starts on does not count. shouldStopAtLane ends that frame's move on the
    /// lane itself, so a charge down the lane follows it exactly. shouldFaceBeast turns the object
    /// toward the beast after the move; otherwise its rotation is left alone.
    /// </summary>
    public static void RotateAroundBeast(this GameObject go, float speed, bool isCounterClockwise, float distance, bool shouldFaceBeast, bool shouldStopAtLane, out bool didIntersectLane)
    {
        didIntersectLane = false;
        if (distance <= 0f)
        {
            return;
        }

        Vector2 beastPosition = GetBeastLocalPosition();
        Vector2 fromBeast = (Vector2)go.transform.localPosition - beastPosition;
        float startAngle = Mathf.Atan2(fromBeast.y, fromBeast.x) * Mathf.Rad2Deg;
        float angleStep = (speed * Time.deltaTime / distance) * Mathf.Rad2Deg;
        float endAngle = isCounterClockwise ? startAngle + angleStep : startAngle - angleStep;

        // In lane units every whole number is a lane. A move crosses at most one lane per frame.
        float startLane = (startAngle - First_Lane_Angle) / Degrees_Between_Lanes;
        float endLane = (endAngle - First_Lane_Angle) / Degrees_Between_Lanes;
        float crossedLane = isCounterClockwise ? Mathf.Floor(endLane) : Mathf.Ceil(endLane);
        didIntersectLane = isCounterClockwise ? crossedLane > startLane + Lane_Tolerance : crossedLane < startLane - Lane_Tolerance;

        if (didIntersectLane && shouldStopAtLane)
        {
            endAngle = First_Lane_Angle + crossedLane * Degrees_Between_Lanes;
        }

        float radians = endAngle * Mathf.Deg2Rad;
        SetLocalPosition2D(go, beastPosition + new Vector2(Mathf.Cos(radians), Mathf.Sin(radians)) * distance);

        if (shouldFaceBeast)
        {
            go.FaceBeast();
        }
    }
    #endregion
}
