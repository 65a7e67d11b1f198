/*
 * Scene component storing the table type and king-mode flag for controllers.
 */
using UnityEngine;
using SoldaRex;

namespace WelvaBex.Scene.GameTable {
	public class GameTableTypeContorller : MonoBehaviour {

		public GameTableType CurrentTableType;

		public bool CurrentIsKing;
	}
}
