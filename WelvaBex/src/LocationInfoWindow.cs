/*
 * Fills a seat panel with each player's avatar and address, and with the distances between
 * neighbouring seats, from the player list in the window message. SetWindowData only casts the
 * message data to a player list and hands it to UpdateView. UpdateView walks the seats in order
 * and calls GetDistance for each pair of occupied neighbours.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SoldaRex;
using SoldaRex.GameTable;
using System.Collections.Generic;

/// <summary>
/// 允许加入座位距离窗口
/// </summary>
public class LocationInfoWindow : MonoBehaviour {

    /// <summary>
    /// Seat slots line up by index with the incoming player list, so each array needs at least as
    /// many entries as the list.
    /// </summary>
    public Image[] PlayersAvatar;
    public Text[] PlayersLocation;
    public Text[] DistanceValues;

    public GameObject[] Players;
    /// <summary>
    /// Slot i shows the distance between seat i and seat i+1; with exactly three players, slot 2
    /// links seat 2 back to seat 0.
    /// </summary>
    public GameObject[] Distances;

    //地球半径
    public const double EARTH_RADIUS = 6371.393;

    public void SetWindowData(UIWindowControllerMessage msg)
    {
        var data = (List<LocationActionResult.PlayerInfo>)msg.Data;
        UpdateView(data);
    }

    private void UpdateView(List<LocationActionResult.PlayerInfo> datas)
    {
        var Count = datas.Count;
        for (int i = 0,length = Count; i < length; i++)
        {
            var data = datas[i];
            // Empty seats are skipped without hiding their views, so this method only ever
            // switches views on.
            if (data == null || data.Id == 0)
            {
                continue;
            }
            Players[i].SetActive(true);
            ImageLoader.Load(PlayersAvatar[i], data.Avatar);
            if (data.Location != null)
            {
                PlayersLocation[i].text = String.IsNullOrEmpty(data.Location.Address) ? "未知地区" : data.Location.Address;
            }
            var index = i + 1;
            // With two players only slot 0 is filled. With four players slots 0 to 2 are filled
            // and there is no wrap, because the wrap to seat 0 happens only when there are exactly
            // three.
            if (index < length || Count == 3)
            {
                var nextPlayer = index == length ? datas[0] : datas[index];
                if (nextPlayer != null && nextPlayer.Id != 0)
                {
                    Distances[index-1].SetActive(true);
                    if (nextPlayer.Location != null && data.Location != null)
                    {
                        // The text is the whole metre count plus a unit suffix; a missing location
                        // on either side shows a fallback text instead.
                        DistanceValues[index-1].text = LocationInfoWindow.GetDistance(data.Location.Lat, data.Location.Lng, nextPlayer.Location.Lat, nextPlayer.Location.Lng) + "米";
                    }
                    else
                    {
                        DistanceValues[index-1].text = "未知";
                    }
                }
            }       
        }
    }


    /// <summary>
    /// 传入 两个坐标  来进行计算和比较 
    /// </summary>
    /// <param name="lat1">纬1</param>
    /// <param name="lng1">经1</param>
    /// <param name="lat2">纬2</param>
    /// <param name="lng2">经2</param>
    /// <returns>返回距离/米</returns>
    public static int GetDistance(double lat1, double lng1, double lat2, double lng2)
    {
        //弧度转换
        double radLat1 = lat1 * Math.PI / 180.0;
        double radLat2 = lat2 * Math.PI / 180.0;
        // Haversine formula on a sphere of EARTH_RADIUS kilometres, with the result scaled to
        // whole metres. Two points one degree of latitude apart give about 111,200.
        double a = radLat1 - radLat2;
        double b = lng1 * Math.PI / 180.0 - lng2 * Math.PI / 180.0;
        //半正弦公式
        double result = 2 * EARTH_RADIUS * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2)));
        //返回单位为：米
        return (int)Math.Abs(result * 1000);
    }
}
