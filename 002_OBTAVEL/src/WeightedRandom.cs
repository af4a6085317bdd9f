using System;

namespace OBTAVEL {
  public static class WeightedRandom {

    public static float[] CalcLookups(float[] weights) {
      float _weight_sum = 0;
      for (int i = 0; i < weights.Length; i++)
        _weight_sum += weights[i];
      float[] lookups = new float[weights.Length];
      for (int i = 0; i < weights.Length; i++)
        lookups[i] = weights[i] / _weight_sum + (i==0?0:lookups[i-1]);

      return lookups;
    }

    // Returns index of found lookup value in array that is closest to needle
    // from underneath. A match will only be returned if the needle is equal to
    // or greater than the lookup.
    private static int binary_search(float needle, float[] lookups) {
      var _lo = 0;
      var _hi = lookups.Length - 1;
      var _mid = 0;
      if (lookups.Length < 2) {
        return 0;
      }
      while (_lo < _hi) {
        _mid = (_hi + _lo) / 2;
        if (lookups[_mid] < needle) {
          _lo = _mid + 1;
        } else if (lookups[_mid] > needle) {
          _hi = _mid - 1;
        } else {
          return _mid;
        }
      }
      if (_lo == _hi) {
        if(lookups[_lo] >= needle || _lo == lookups.Length - 1) return _lo;
        return _lo + 1;
      }
      return _mid; // closest to zero
    }

    /// <summary>Return random index of input weights array by weights of elements </summary>
    public static int RandomW(float[] weights) {
      return PrecalculatedRandomW(CalcLookups(weights));
    }

    /// <summary>Return random index of input weights array. </summary>
    /// <param name="lookups"> elements already calculated by CalcLookups(weights) function.</param>
    public static int PrecalculatedRandomW(float[] lookups) {
      if (lookups.Length == 0) {
        return -1;
      }
      return binary_search(UnityEngine.Random.value, lookups);
    }
  }
}
