/*
 * Runs an action once after a scaled or real-time delay on the shared coroutine runner; the
 * returned Coroutine cancels it through StopDelayedCall.
 */
namespace OBTAVEL {
  using System;
  using System.Collections;
  using UnityEngine;

  public static class DelayedCallHandler {
    public static Coroutine DelayedCall(Action action, float delay, bool unscaled = false) {
      return CoroutineHandler.Start(Call(action, delay, unscaled));
    }

    public static void StopDelayedCall(Coroutine coroutine) { CoroutineHandler.Stop(coroutine); }

    static IEnumerator Call(Action action, float delay, bool unscaled) {
      if(unscaled)
        yield return new WaitForSecondsRealtime(delay);
      else
        yield return new WaitForSeconds(delay);
      // Skips the call when the action's target is a destroyed Unity object; static actions and
      // plain object targets always run.
      if(!(action.Target is UnityEngine.Object target) || target)
        action();
    }
  }
}
