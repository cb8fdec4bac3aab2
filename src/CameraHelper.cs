using UnityEngine;

public class CameraHelper : MonoBehaviour {

    /// <summary>
    /// camera fov 对应画面 对应的 世界坐标系下的距离
    /// </summary>
    /// <param name="fov"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public static float GetDistanceToFitLength(float fov, float length)
    {
        float screenRatio = 1.0f * Screen.width / Screen.height;
        float halfFov = fov / 2;
        float planeWidth = length / 2 / Mathf.Tan(halfFov * Mathf.Deg2Rad);
        return planeWidth / screenRatio;
    }
}
