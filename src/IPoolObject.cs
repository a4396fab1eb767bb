/*
 * Contract that requires a single parameterless Init method on an object.
 */
using UnityEngine;

public interface IPoolObject
{
	void Init();
}
