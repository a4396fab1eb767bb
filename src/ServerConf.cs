/*
 * Holds the backend server's base address as a compile-time constant.
 */
using UnityEngine;

public class ServerConf : MonoBehaviour
{


     public const string DOMAIN = "https://www.game-backend.example";
}
