/*
 * Places gems on a triangular hexagon board of side size and hands out their positions in spiral
 * order. Initialize must run before CreateGem: it builds the queue and calls SetGemPositions,
 * which scales and moves this object for sizes 3 to 7, fills a size-by-size array with
 * axial-coordinate positions, and walks a spiral from near the centre that enqueues every array
 * cell. CreateGem takes the next position from GetNextTilePosition, instantiates the gem prefab
 * under this object and adds its Gem to gameControl.Gems.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class TileMap : MonoBehaviour {

	public GameControl gameControl;
	public Vector3 positioningErrorValue = Vector3.back;
	public GameObject gemPrefab;

	private Queue<Vector3> gemPositionQueue;
	public Text DescriptionContainerText;
	//Used for spiral
	private bool xMovePos = true;
	/// <summary>
	/// Exactly one of the four direction flags is true at a time; FillQueue picks the move from it
	/// and each move hands over to the next in the order right, up, left, down.
	/// </summary>
	private bool xMoveNeg;
	private bool yMovePos;
	private bool yMoveNeg;

	private int size;
	//Used for spiral
	private int lengthXMove = 1;
	/// <summary>
	/// Run lengths grow by one after each move, so the spiral widens: with size 3 the runs are 1,
	/// 1, 2, 2 and 3 cells.
	/// </summary>
	private int lengthYMove = 1;
	private int currentX;
	private int currentY;
	private int serviceCount;

	void Start ( ) {
		//not used
	}

	public void Initialize ( int sizeValue ) {
		gemPositionQueue = new Queue<Vector3>( );
		SetGemPositions ( sizeValue );
	}

	public void CreateGem( GemInfo gemInfo ) {
		Vector3 newPosition = GetNextTilePosition ( );

		GameObject newTile = Instantiate ( gemPrefab , newPosition , Quaternion.identity , gameObject.transform );
		newTile.GetComponent<Gem> ( ).descriptionContainer = DescriptionContainerText;
		gameControl.Gems.Add ( newTile.GetComponent<Gem> ( ) );
	}

	//Computes position on screen for the gems based on size
	public void SetGemPositions ( int sizeValue ) {
		size = sizeValue;

		Vector3[,] locations = new Vector3[ size , size ];

		float gemSize = 0;
		// Any size outside 3 to 7 leaves gemSize at 0, so every computed position equals
		// transform.position and the object keeps its scale.
		switch ( size ) {
		case 3:
			gemSize = 1.15f;
			gameObject.transform.localScale = new Vector3 ( 2f , 2f , 1f );
			gameObject.transform.localPosition = new Vector3 ( -49f , -114f , 0f );
			break;
		case 4:
			gemSize = 0.95f;
			gameObject.transform.localScale = new Vector3 ( 1.6f , 1.6f , 1f );
			gameObject.transform.localPosition = new Vector3 ( -70f , -126f , 0f );
			break;
		case 5:
			gemSize = 0.78f;
			gameObject.transform.localScale = new Vector3 ( 1.3f , 1.3f , 1f );
			gameObject.transform.localPosition = new Vector3 ( -80f , -131f , 0f );
			break;
		case 6:
			gemSize = 0.66f;
			gameObject.transform.localScale = new Vector3 ( 1.15f , 1.15f , 1f );
			gameObject.transform.localPosition = new Vector3 ( -87f , -135f , 0f );
			break;
		case 7:
			gemSize = 0.58f;
			gameObject.transform.localScale = new Vector3 ( 0.95f , 0.95f , 1f );
			gameObject.transform.localPosition = new Vector3 ( -94f , -140f , 0f );
			break;
		}

		//This uses axial coordinates to fill in 
		//the gemPositions as if they were on a grid
		//then queues them as a spiral that fills in 
		//between the vertically correct rows
		for ( int q = 0 ; q <= size - 1 ; q++ ) {
			// Only cells with q + r below size are filled, giving a triangle; the other cells stay
			// Vector3.zero and GetNextTilePosition skips them.
			for ( int r = 0 ; r <= size-q-1 ; r++ ) {
				float xPos = gemSize * Mathf.Sqrt ( 3 ) * ( q + r/2f );
				float yPos = gemSize * 3 / 2 * r;
				locations[ q , r ] = transform.position + new Vector3 ( xPos , yPos , 0f );
			}
		}

		currentX = size / 2;
		// Spiral start: size 3 gives cell (1,1), size 4 gives (2,1), size 5 gives (2,2).
		currentY = (size / 2) + (size % 2) - 1;

		if ( size > 0 ) {
			// For size 3 the spiral visits (1,1), (1,2), (0,2), (0,1), (0,0), (1,0), (2,0), (2,1),
			// (2,2); the three cells outside the triangle are skipped later, so gems take the
			// other six in that order.
			while ( serviceCount < size * size ) {
				FillQueue ( locations );
			}
		}
	}

	public Vector3 GetNextTilePosition ( ) {
		Vector3 nextPosition;
		if ( gemPositionQueue.Count > 0 ) {
			nextPosition = gemPositionQueue.Dequeue ( );
			// Skips the unfilled cells the spiral queued; a queue holding only such cells ends in
			// positioningErrorValue.
			while ( nextPosition == Vector3.zero ) {
				if ( gemPositionQueue.Count > 0 ) {
					nextPosition = gemPositionQueue.Dequeue ( );
				} else {
					return nextPosition = positioningErrorValue;
				}
			}
		} else {
			nextPosition = positioningErrorValue;
		}
		return nextPosition;
	}///End GetNextTilePostion

	////Used to generate grid movement spiral
	private void FillQueue ( Vector3[ , ] locations ) {
		if ( xMovePos ) {
			MoveRight ( locations );
		} else if ( yMoveNeg ) {
			MoveUp ( locations );
		} else if ( xMoveNeg ) {
			MoveLeft ( locations );
		} else if ( yMovePos ) {
			MoveDown ( locations );
		}
	}///End FillQueue

	private void MoveRight ( Vector3[,] locations ) {
		int maxDistance = currentY + lengthYMove;
		while ( currentY < Mathf.Min ( size , maxDistance ) ) {
			// Stops mid-run once 256 cells are queued, leaving the direction flags unchanged.
			if ( serviceCount >= 256 ) {
				return;
			}
			gemPositionQueue.Enqueue ( locations[ currentX , currentY ] );
			serviceCount++;
			currentY++;
		}
		xMovePos = false;
		yMoveNeg = true;
		lengthYMove++;

	}///End MoveRight

	private void MoveUp ( Vector3[ , ] locations ) {
		int maxDistance = currentX - lengthXMove;
		while ( currentX > Mathf.Max ( 0 , maxDistance ) ) {
			if ( serviceCount >= 256 ) {
				return;
			}
			gemPositionQueue.Enqueue ( locations[ currentX , currentY ] );
			serviceCount++;
			currentX--;
		}
		xMoveNeg = true;
		yMoveNeg = false;
		lengthXMove++;

	}///End MoveUp


	private void MoveLeft ( Vector3[ , ] locations ) {
		int maxDistance = currentY - lengthYMove;
		while ( currentY > Mathf.Max ( 0 , maxDistance ) ) {
			if ( serviceCount >= 256 ) {
				return;
			}
			gemPositionQueue.Enqueue ( locations[ currentX , currentY ] );
			serviceCount++;
			currentY--;
		}
		xMoveNeg = false;
		yMovePos = true;
		lengthYMove++;

	}///End MoveLeft

	private void MoveDown ( Vector3[ , ] locations ) {
		int maxDistance = currentX + lengthXMove;
		while ( currentX < Mathf.Min ( size , maxDistance ) ) {
			if ( serviceCount >= 256 ) {
				return;
			}
			gemPositionQueue.Enqueue ( locations[ currentX , currentY ] );
			serviceCount++;
			currentX++;
		}
		xMovePos = true;
		yMovePos = false;
		lengthXMove++;

	}///End MoveDown
}///End TileMap
