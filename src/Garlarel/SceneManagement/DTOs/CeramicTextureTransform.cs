/*
 * Texture placement: scale and translate vectors, a rotate value and a render matrix.
 */
namespace Garlarel.SceneManagement.DTOs
{
	public class CeramicTextureTransform
	{
		public CeramicVector2 scale;
		public CeramicVector2 translate;
		public float rotate;
		public CeramicMatrix4x4 renderMatrix;
	}
}
