/*
 * Picks one award at random, weighted by rate: each rate, floored at 1, builds a running total
 * stored on its entry, and a roll below an entry's total picks it.
 */
using UnityEngine;

public static class Ex {
    public static Vals_Award rand (this Vals_Award[] list) {
        if (list.Length < 1) {
            return null;
        }

        int rateVal = 0;
        foreach (var item in list) {
            rateVal += Mathf.Max (item._rate, 1);
            item._rateVal = rateVal;
        }

        int rand = UnityEngine.Random.Range (0, rateVal);

        foreach (var item in list) {
            if (rand < item._rateVal) {
                return item;
            }
        }
        return null;
    }
}
