/*
 * Captures the client version and Unity's device identifier, platform and model once, at
 * construction; ToJsonObject copies them into a JsonObject under version, deviceId, deviceType and
 * deviceModel.
 */
using SoldaRex.NetworkClient;
using UnityEngine;

namespace SoldaRex.Models
{
    /// <summary>
    /// 客户端设备信息
    /// </summary>
    public sealed class ClientInfo
    {
        internal ClientInfo(int version)
        {
            Version = version;
            DeviceId = SystemInfo.deviceUniqueIdentifier;
            // The RuntimePlatform enum name, e.g. Android or IPhonePlayer.
            DeviceType = Application.platform.ToString();
            DeviceModel = SystemInfo.deviceModel;
        }

        public int Version { get; private set; }

        public string DeviceId { get; private set; }

        public string DeviceType { get; private set; }

        public string DeviceModel { get; private set; }

        public JsonObject ToJsonObject()
        {
            var obj = new JsonObject();
            obj.Add("version", Version);
            obj.Add("deviceId", DeviceId);
            obj.Add("deviceType", DeviceType);
            obj.Add("deviceModel", DeviceModel);
            return obj;
        }
    }
}
