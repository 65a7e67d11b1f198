/*
 * Declares four values spaced by ten, Play 10 to Finished 40, leaving zero unnamed.
 */
using UnityEngine;
using DG.Tweening;
using WelvaBex.UI.Pokers;

namespace WelvaBex.Scene.GameTable
{
	public enum CameraForAction
	{
		Play = 10,
		Draw = 20,
		Action = 30,
		Finished = 40,
	}
}
