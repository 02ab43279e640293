/*
 * Fills one game-over row with the piece icon, score, count and a particle burst played on
 * request.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverItemPreview : MonoBehaviour {
	public RawImage previewImage;
	public Text scoreTotalLabel;
	public Text countTotalLabel;
	public ParticleSystem pointParticles;

	public void Init( GamePieceDefinition itemDefinition, int count, int scoreTotal ) {
		SpawnGamePiecePreview( itemDefinition, previewImage );

		// The n0 format adds group separators and no decimals, so 12345 shows as 12,345 in en-US,
		// and a zero score leaves the label blank.
		scoreTotalLabel.text = scoreTotal.ToString( "n0" );
		if ( scoreTotal == 0 ) {
			scoreTotalLabel.text = string.Empty;
		}

		countTotalLabel.text = "x" + count;
	}

	public static void SpawnGamePiecePreview( GamePieceDefinition itemDefinition, RawImage uiImage ) {
		uiImage.texture = GamePieceIconManager.Instance().GetIcon( itemDefinition );
	}

	public void SpawnPointParticles() {
		pointParticles.Play();
	}
}
