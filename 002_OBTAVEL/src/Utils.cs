/*
 * Helpers and extension methods over Unity types and collections, most of them stateless. Only the
 * id and timestamp helpers keep state; they store it in PlayerPrefs and schedule a save through
 * NextFrameCall.
 */
namespace OBTAVEL {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using UnityEngine;

  public static class Utils {
    public const int int16_max_value = short.MaxValue;

    /// <summary>
    /// Maps the main camera's aspect into 0..1 between the two bounds, in either order; e.g. 4:3
    /// gives 0, 16:9 gives 1, and 16:10 gives (1.6/1.778 − 0.75) × 4 = 0.6. Without a main camera
    /// it returns 0.
    /// </summary>
    public static float GetAspectDelta(float min_aspect = 1.3333334f, float max_aspect = 1.7777778f) {
      float __aspect1 = Mathf.Min(min_aspect, max_aspect);
      float __aspect2 = Mathf.Max(min_aspect, max_aspect);
      float __delta = 0;
      Camera cam = Camera.main;
      if(cam != null) {
        float __camera_aspect = Mathf.Clamp(cam.aspect, __aspect1, __aspect2) / __aspect2;
        float __start_position = __aspect1 / __aspect2;
        float __max_delta = 1.0f / (1.0f - __start_position);
        __delta = (__camera_aspect - __start_position) * __max_delta;
      }
      return __delta;
    }

    public static bool RandomBool() {
      return UnityEngine.Random.value > 0.5f;
    }

    public static string GetUID() {
      // A new GUID is made on every call but kept only the first time, when no UID is stored yet.
      string uid = Guid.NewGuid().ToString();
      if(PlayerPrefs.HasKey("UID")) {
        uid = PlayerPrefs.GetString("UID");
      } else {
        PlayerPrefs.SetString("UID", uid);
        NextFrameCall.SavePrefs();
      }
      return uid;
    }

    public static void SetCurrentTimeToPref(string prefKey) {
      // Stored as the DateTime binary form in a string, the format HasTimePassed parses.
      PlayerPrefs.SetString(prefKey, DateTime.Now.ToBinary().ToString());
      NextFrameCall.SavePrefs();
    }
    
    public static bool HasTimePassed(string prefKey, int days, bool defVal = true) {
      string binary = PlayerPrefs.GetString(prefKey, string.Empty);
      // A missing or unparsable value returns defVal, so by default a key never set counts as
      // passed.
      if(string.IsNullOrEmpty(binary)) return defVal;
      DateTime time;
      try { time = DateTime.FromBinary(long.Parse(binary)); }
      catch { return defVal; }
      time = time.AddDays(days);
      // True only strictly after the stored time plus days; e.g. stored at 12:00 with days 1, it
      // turns true after 12:00 the next day.
      return (DateTime.Compare(DateTime.Now, time) > 0);
    }

#region Extensions
    /// <summary>
    /// Stores the value's ToString text, so adding 3 and "3" gives one entry.
    /// </summary>
    public static void Add<T>(this HashSet<string> list, T value) {
      list.Add(value.ToString());
    }

    /// <summary>
    /// Convert Unity AsyncOperation into ILoadable<AsyncOperation>.
    /// </summary>
    public static LoadableAsyncOperation OnComplete(this AsyncOperation operation, Action<AsyncOperation> callback) {
      if(callback == null) throw new ArgumentNullException("callback");
      // An operation already done runs the callback now and returns a wrapper around null instead
      // of the operation.
      if(operation.isDone) {
        callback(operation);
        return new LoadableAsyncOperation(null);
      } else
        return new LoadableAsyncOperation(operation).OnComplete(callback);
    }

    public static void LogException(this Exception e, string prefix) {
      UnityEngine.Debug.LogException(new CatchedException(prefix, e));
    }

    /// <summary>
    /// Matches the exact clip name; a missing clip logs an error and returns 0.
    /// </summary>
    public static float GetClipLength(this Animator animator, string clipName) {
      AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
      for (int i = 0; i < clips.Length; i++) {
        if(clips[i].name == clipName) {
          return clips[i].length;
        }
      }
      UnityEngine.Debug.LogError("Animator[" + animator.name + " have no clip with name: " + clipName);
      return 0;
    }

    public static IEnumerator FadeAction(this CanvasGroup group, float target, float duration, Action callback, bool toggle_object = true) {
      target = Mathf.Clamp01(target);
      // Activates the object only when fading above 0.99, and below deactivates it only after
      // fading under 0.01.
      if(toggle_object && target > 0.99f) group.gameObject.SetActive(true);
      if(duration > 0) {
        // Speed is the alpha distance over duration, stepped with unscaled time so it runs while
        // the game is paused; e.g. from 0 to 1 in 0.5 s moves 2 alpha per second.
        float delta = 1 / duration * Mathf.Abs(group.alpha - target);
        while (group.alpha != target) {
          group.alpha = Mathf.MoveTowards(group.alpha, target, Time.unscaledDeltaTime * delta);
          yield return null;
        }
      } else {
        group.alpha = target;
      }
      if(toggle_object && target < 0.01f) group.gameObject.SetActive(false);
      if(callback != null) callback();
    }

    public static List<T> Shuffle<T>(this List<T> list) {
      int i = list.Count;
      List<T> list_to_return = list.CopyList();
      // Fisher–Yates shuffle on a copy, so the input list is left unchanged.
      while(i > 0) {
        int index1 = UnityEngine.Random.Range(0, i);
        T tmp = list_to_return[i - 1];
        list_to_return[i - 1] = list_to_return[index1];
        list_to_return[index1] = tmp;
        i--;
      }
      return list_to_return;
    }

    public static T[] Shuffle<T>(this T[] array) {
      int i = array.Length;
      T[] new_array = array.CopyArray();
      // Same shuffle on a copy of the array.
      while(i > 0) {
        int index1 = UnityEngine.Random.Range(0, i);
        T tmp = new_array[i - 1];
        new_array[i - 1] = new_array[index1];
        new_array[index1] = tmp;
        i--;
      }
      return new_array;
    }

    public static List<T> CopyList<T>(this List<T> list) {
      return new List<T>(list);
    }

    public static T[] CopyArray<T>(this T[] array) {
      int length = array.Length;
      T[] newArr = new T[length];
      Array.Copy(array, newArr, length);
      return newArr;
    }

    public static T GetRandomElement<T>(this List<T> list) {
      // Integer Random.Range excludes its maximum, so any index is in range; an empty list throws.
      return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T GetRandomElement<T>(this T[] array) {
      return array[UnityEngine.Random.Range(0, array.Length)];
    }

    public static T ToEnum<T>(this string value) where T : struct, IConvertible {
      // Falls back to default(T), the enum's zero value.
      return ToEnum(value, default(T));
    }

    public static T ToEnum<T>(this string value, T defaultValue) where T : struct, IConvertible {
      try {
        // Ignores case; any failure, including a null or unknown name, returns defaultValue, and a
        // numeric string parses even when no member has that value.
        return (T)Enum.Parse(typeof(T), value, true);
      } catch {
        return defaultValue;
      }
    }

    public static T GetRandomEnum<T>() {
      Array values = Enum.GetValues(typeof(T));
      // Picks among the declared values with equal chance for each member.
      return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length));
    }

    /// <summary>
    /// Unlike the array version, no count header is written; each line is index, tab, value.
    /// </summary>
    public static string ConvertToString<T>(this List<T> arr) {
      string value = "";
      for (int i = 0; i < arr.Count; i++) {
        value += i + ":\t" + arr[i].ToString() + "\n";
      }
      return value;
    }

    public static string ConvertToString<T>(this T[] arr) {
      string value = "Length = " + arr.Length + "\n";
      for (int i = 0; i < arr.Length; i++) {
        value += i + ":\t" + arr[i].ToString() + "\n";
      }
      return value;
    }

    public static string ConvertToString<T1, T2>(this Dictionary<T1, T2> dic) {
      // Each line is key, colon, value, after a count header.
      string value = "count = " + dic.Count + "\n";
      foreach(var pair in dic) {
        value += pair.Key.ToString() + " : " + pair.Value.ToString() + "\n";
      }
      return value;
    }

#endregion // Extensions
  }
}
