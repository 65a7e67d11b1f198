/*
 * Data for one window request: its name, target state, payload, done flag and callback.
 */
using UnityEngine;

using System;

public class UIWindowMessage
{
  public UIWindowState State { get; set; }

  public bool IsDone { get; set; }

  public object Data { set; get; }

  public string Name { set; get; }
  public Action CallBack { set; get; }
}
