using UnityEngine;

namespace CNBUtil
{
    /// <summary>
    /// 贝塞尔工具类
    /// </summary>
    public class BezierUtils
    {
        /// <summary>
        /// 返回贝塞尔曲线上的点
        /// </summary>
        /// <param name="t"></param>
        /// <param name="p0"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        static Vector3 CalculateQuadraticBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
        {
            // A quadratic curve: u²·p0 + 2ut·p1 + t²·p2, so p1 is a pull
            // point, not a point the curve passes through.
            float u = 1 - t;
            float tt = t * t;
            float uu = u * u;

            Vector3 p = uu * p0; //first term
            p += 2 * u * t * p1; //second term
            p += tt * p2; //third term

            return p;
        }
    
        /// <summary>
        /// 获取贝塞尔曲线列表，通过路径点连线可用于绘制贝塞尔曲线
        /// </summary>
        /// <param name="startPoint">起点</param>
        /// <param name="controlPoint">控制点</param>
        /// <param name="endPoint">终点</param>
        /// <param name="segmentNum">采样点数</param>
        /// <returns></returns>
        public static Vector3[] GetBezierList(Vector3 startPoint, Vector3 controlPoint, Vector3 endPoint,int segmentNum)
        {
            // Samples start at t = 1/segmentNum, so startPoint itself is never in the array and
            // the last entry is endPoint; with segmentNum 4 the t values are 0.25, 0.5, 0.75 and
            // 1.
            Vector3[] path = new Vector3[segmentNum];
            // A segmentNum of zero gives an empty array; a negative one throws when the array is
            // created.
            for (int i = 1; i <= segmentNum; i++)
            {
                float t = i / (float)segmentNum;
                path[i - 1] = CalculateQuadraticBezierPoint(t, startPoint, controlPoint, endPoint);
            }
            return path;
        }
    }
}
