/*
 * Component with no members of its own, marked to run in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class xARMProxy : MonoBehaviour 
{
}
