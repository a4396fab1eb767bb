/*
 * Lists the platforms the game distinguishes, plus an Undefined member.
 */
using UnityEngine;
using Facebook.Unity;

public enum DevicePlatform {
    Mobile, Kongregate, Facebook, Undefined
}
