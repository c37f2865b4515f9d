/*
 * Moves this object along its local up axis every frame. After a random wait of one to nine
 * seconds it spawns two copies of the Branch resource at its own pose, turned 45 degrees each way,
 * and then stops moving.
 */
using UnityEngine;
using System.Collections;

public class GrowBranch : MonoBehaviour 
{
	public Vector2 startPos;
	public float speed;
	public bool startingBranch;	
	private bool canMove = true;

	void Start()
	{
		if( startingBranch )
		{
			// startPos is read as a fraction of the screen, so (0.5, 0) becomes the bottom-centre
			// pixel before it is converted to a world point with z forced to 5.
			startPos.x = startPos.x * Screen.width;
			startPos.y = startPos.y * Screen.height;

			Vector3 pos = Camera.main.ScreenToWorldPoint( startPos );
			pos.z = 5;
			transform.position = pos;
		}
		
		StartCoroutine( Branch() );
	}
	
	IEnumerator Branch()
	{
		while( canMove == true )
		{
			yield return new WaitForSeconds( Random.Range( 1.0f, 9.0f ) );
			
			for( int i = 0; i < 2; i++ )
			{
				GameObject branch = Instantiate( Resources.Load("Branch", typeof(GameObject) ), transform.position, transform.rotation ) as GameObject;
				branch.transform.position = transform.position;
				branch.transform.rotation = transform.rotation;
				branch.transform.Rotate( 0, 0, i == 0 ? 45 : -45 );
			}
			
			canMove = false;
		}
	}
	
	void Update()
	{
		if( canMove == false ) return;

		transform.position += transform.up * Time.deltaTime * speed;
	}
}
