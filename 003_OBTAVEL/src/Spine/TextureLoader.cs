/*
 * Loads a texture for an atlas page from a path; Unload later receives the renderer-specific
 * texture object.
 */
namespace Spine {
	public interface TextureLoader {
		void Load (AtlasPage page, string path);
		void Unload (object texture);
	}
}
