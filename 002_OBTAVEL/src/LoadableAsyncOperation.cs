using System;
using System.Collections;
using UnityEngine;

namespace OBTAVEL
{
	// A Unity AsyncOperation as a loadable: done when the operation is done, then calls back.
	// A null operation counts as already done.
	public class LoadableAsyncOperation : LoadableObject
	{
		static int count;
		readonly AsyncOperation operation;
		event Action<AsyncOperation> completed;

		public LoadableAsyncOperation(AsyncOperation operation) : base("AsyncOperation:" + (++count))
		{
			this.operation = operation;
		}

		public override float progress
		{
			get { return operation == null ? 1 : operation.progress; }
		}

		public LoadableAsyncOperation OnComplete(Action<AsyncOperation> callback)
		{
			completed += callback;
			return this;
		}

		protected override IEnumerator GetInstruction()
		{
			if (operation != null) {
				while (!operation.isDone)
					yield return null;
				if (completed != null)
					completed(operation);
			}
		}
	}
}
