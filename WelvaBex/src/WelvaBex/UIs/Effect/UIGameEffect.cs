/*
 * Declares effect keys grouped by hundreds per action, and two text modes, Fly and Show.
 */
using Assets.WelvaBex.Model;
using DG.Tweening;
using UnityEngine;

namespace WelvaBex.UIs.Effect
{
	public enum UIGameEffectKey
	{
		Next = 0,
		Chi = 100,
		Peng = 200,
		Gang = 300,
		Hu = 400,
		TianHu = 403,
		DiHu = 404,
		SanLongWuKan = 405,
		WangDiao = 406,
		WangDiaoWang = 407,
		WangChuang = 408,
		/// <summary>
		/// ZiMo (401) and DianPao (402) are declared after 403 to 408, so declaration order differs
		/// from numeric order.
		/// </summary>
		ZiMo = 401,
		DianPao = 402,
		GuoSao = 500,
		Sao = 600,
		SaoChuan = 700,
		ChongZhao = 670

	}

	public enum UIGameEffectTextMode
	{
		Fly,
		Show,
	}

}
