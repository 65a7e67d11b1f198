/*
 * Response whose read-only camera property carries a recording's CameraInfo.
 */
using SoldaRex;

namespace WelvaBex.Scene.GameTable {
	public class GetCameraResult : Response {
		public CameraInfo camera {
			get; private set;
		}
	}
}
