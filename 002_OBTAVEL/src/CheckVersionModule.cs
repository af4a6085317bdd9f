namespace OBTAVEL {
  using System;

  public static class CheckVersionModule {
    public static event Action<uint> OnVersionChecked;

    public static bool IsAvailableUpdateApp() { return false; }
  }
}
