/*
 * Declares two Adert kinds, Image (0) and Text (1).
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace WelvaBex
{
	public enum AdertType
	{
		Image,
		Text,
	}
}
