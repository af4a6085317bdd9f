/*
 * An enumerable, disposable load operation exposing an identifier, a completion flag, progress and
 * byte-progress text.
 */
using System;
using System.Collections;
using UnityEngine;

namespace OBTAVEL
{
	public interface ILoadable : IEnumerable, IDisposable
	{
		string identifier { get; }

		bool isDone { get; }

		float progress { get; }

		string GetProgressBytesString();
	}
}
