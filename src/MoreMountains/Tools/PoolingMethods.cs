/*
 * Declares four named pooling choices, numbered zero to three by default.
 */
using UnityEngine;

namespace MoreMountains.Tools
{
	public enum PoolingMethods
	{
		OriginalOrder,
		OriginalOrderSequential,
		RandomBetweenObjects,
		RandomPoolSizeBased
	}
}
