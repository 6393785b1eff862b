/*
 * Calling Initialize a second time runs DeinitInternal before InitInternal, so re-initializing
 * acts as a reset; Deinitialize tears down whether or not it was inited.
 */
using UnityEngine;

public class BaseSingletonObject
{
	protected bool bInited = false;

	public void Initialize()
	{
		if ( bInited == true )
		{
			DeinitInternal();
		}

		InitInternal();
		bInited = true;
	}

	public void Deinitialize()
	{
		DeinitInternal();
		bInited = false;
	}

	protected virtual void InitInternal()
	{
	}

	protected virtual void DeinitInternal()
	{
	}
}
