/*
 * Byte-sized text formats with explicit values; Unknown uses 255.
 */
using System;

namespace OBTAVEL
{
    [Serializable]
    public enum TextFormat : byte {
		None = 0,
		JsonSingleRoot = 1,
		XmlSingleRoot = 2,
		Obsolete = 3,
		JsonSeveralRoot = 4,
		XmlSeveralRoot = 5,
		Unknown = 255
	}

}
