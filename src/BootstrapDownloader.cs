/*
 * Exposes a static Download method that takes a callback; its body is empty, so the callback is
 * not invoked.
 */
using UnityEngine;

using System;

public class BootstrapDownloader
{
  public static void Download(Action callback)
  {
  }
}
