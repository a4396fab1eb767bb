/*
 * Names four texture identifiers: a play image and three share variants.
 */
using UnityEngine;

public enum MyTextures {
    play,
    t_share,
    f_share,
    b_share
}
