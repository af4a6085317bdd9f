/*
 * Splits external links into viewing (Show, IsStatic) and building (create, destroy);
 * IExternalLink combines both.
 */
using UnityEngine;

namespace OBTAVEL {

	public interface IExternalLinkView {
		bool IsStatic { get; }

		void Show(bool param);
	}

    public interface IExternalLink : IExternalLinkView, IExternalLinkBuilder { }

    public interface IExternalLinkBuilder
    {
        void CreateLink();

        void DestroyLink();
    }

}
