/*
 * Builds and runs the grid of square cells that players capture. CreateGrid lays out hCells by
 * vCells Cell objects row by row and surrounds them with wall pieces, so a cell id is also its
 * index in cellsList and equals x + y * hCells. GetNextCell finds neighbours in eight directions
 * and returns null past the grid edge; the scanning methods build on it. ScanForExitFromCell
 * flood-fills through per-player lists kept in scannedCells and, when the fill reaches no outer
 * cell off the player's line, captures the region, moves cells between players' ownedCells lists
 * and kills opponents left with none. Cell holds each tile's ownership and sprite state, and reads
 * CellManager.instance, which Start sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CellManager : MonoBehaviour {
	
	/// <summary>
	/// hCells is the row length in every id calculation: ids move to a new row every hCells cells,
	/// and ConvertIDToCellCoord, GetNextCell and checkIfEdge all divide or take the remainder by
	/// it.
	/// </summary>
	public int hCells = 50;
	public int vCells = 50;
	/// <summary>
	/// World-unit step between neighbouring cell centres; CreateGrid also uses these values to
	/// centre the grid and to offset the wall pieces.
	/// </summary>
	public int cellsWidth = 1; 
	public int cellsHeight = 1;
	public GameObject tilePrefab;
	public Sprite tileCapturedSprite;
	/// <summary>
	/// AssignCorner indexes this list from 0 to 3: index 0 goes with RIGHT, 1 with TOP, 2 with LEFT
	/// and 3 with DOWN, so it must hold at least four sprites.
	/// </summary>
	public List<Sprite> tileCapturedCorner;
	/// <summary>
	/// Filled by CreateGrid in id order, so cellsList[id].id == id; GetCell and the scans rely on
	/// this.
	/// </summary>
	public List<Cell> cellsList  = new List<Cell> ();
	/// <summary>
	/// Set in Start and read by Cell, so cells must not capture, spawn diamonds or find neighbours
	/// before this component has started.
	/// </summary>
	public static CellManager instance;
	public GameObject  botPrefab ;
	public GameObject  mainPlayer ;
	int startNbBot = 0;
	/// <summary>
	/// Maps a player id to the List&lt;int&gt; of cell ids visited by the current exit scan;
	/// ScanForExitFromCell creates the entry on first use and empties it after every scan.
	/// </summary>
	System.Collections.Hashtable scannedCells = new System.Collections.Hashtable ();
	/// <summary>
	/// Same layout as scannedCells, used by ScanForOrphanZone.
	/// </summary>
	System.Collections.Hashtable scannedOrphanCells = new System.Collections.Hashtable ();

    /// <summary>
    /// The first four values are the movement directions that Turn and Player.currentDirection use;
    /// the diagonals are only used for neighbour lookup. GetNextCell also accepts -1 and treats it
    /// as the current cell.
    /// </summary>
    public const int TOP = 0;
	public const int RIGHT = 1;
	public const int DOWN = 2;
	public const int LEFT = 3;
	public const int TOPLEFT = 4;
	public const int TOPRIGHT = 5;
	public const int DOWNLEFT = 6;
	public const int DOWNRIGHT = 7;
	
	public GameObject menu;

	List<float> framesRates = new List<float> ();
	int frames = 0;

	public int nbJoueur = 0;

	public GameObject plisClair;
	public GameObject plisFonce;
	public GameObject wallPrefab;
	public GameObject wallTBPrefab;
	public GameObject diamondPrefab;
	public GameObject SpawnedDiamondPrefab;
	public GameObject AnimatedDiamondPrefab;
	/// <summary>
	/// Raised by Cell.CheckAndSetIfIsWall on each call where the map reports a wall.
	/// </summary>
	public int nbInnerWalls;

	void  Start () {
		
		
		// Because the assignment is in Start and not Awake, any other component that reads
		// instance from its own Awake gets null.
		instance = this;
		
	}

	public static CellManager GetInstance ()
	{
		return instance;
	}

	/// <summary>
	/// Refuses a direct reversal of the main player's heading. For example, a player moving RIGHT
	/// who asks for LEFT keeps RIGHT, while asking for TOP sets TOP. Every other value is stored as
	/// given, including a repeat of the current direction.
	/// </summary>
	public void  Turn ( int dir  ){


        Player p = mainPlayer.GetComponent<Player>();


        if ( dir == LEFT && p.currentDirection == RIGHT ){
			return;
		}
		if ( dir == RIGHT && p.currentDirection == LEFT ){
			return;
		}
		if ( dir == TOP && p.currentDirection == DOWN ){
			return;
		}
		if ( dir == DOWN && p.currentDirection == TOP ){
			return;
		}


		p.currentDirection = dir;


	}

   /// <summary>
   /// cellsList must be empty before this runs, because each new Cell takes the loop index as its
   /// id and is appended. nbBot is not read here.
   /// </summary>
   public void  CreateGrid(int nbBot){
       

		int totalCell = hCells * vCells;
		
		// The division is done on ints before the result becomes a float. With vCells 50 and
		// cellsWidth 1, startX is -25; with vCells 51 it is still -25, because 51 / 2 rounds down
		// to 25.
		float startX = (-1 * ((vCells  * cellsWidth)/2 ));
		float startY = (hCells  * cellsHeight)/2;
		
	
		
		Vector3 currentPosition = new Vector3(startX,startY,1);
		Vector3 backToTop = currentPosition;
		
		
		for (int i = 0; i < totalCell; i++) {
			
			
			// Each multiple of hCells starts a new row: x goes back to the first column and y
			// drops by one cellsHeight. With hCells 50, i = 50 starts the second row at startY -
			// 1.
			if( i > 0 && (i % hCells) ==  0 )
			{
				
				currentPosition = new Vector3( backToTop.x, (currentPosition.y - cellsHeight),currentPosition.z );
				
			}
			

			// In the first row, each cell gets a top wall piece one cell above it. The first and
			// last cells of that row add one more piece to the left or right of it, which closes
			// the top corners.
			if (i < hCells){

				GameObject wallPiece = Instantiate (wallTBPrefab,	new Vector3(currentPosition.x,currentPosition.y + cellsHeight, currentPosition.z), Quaternion.identity);
				// GameObject.Find needs an object named TileContainer in the scene; every wall
				// piece and tile is parented under it.
				wallPiece.transform.parent = GameObject.Find ("TileContainer").transform;

				if( i == 0 )
				{
					 wallPiece = Instantiate (wallPrefab,	new Vector3(wallPiece.transform.position.x - cellsHeight,wallPiece.transform.position.y, currentPosition.z), Quaternion.identity);
					wallPiece.transform.parent = GameObject.Find ("TileContainer").transform;
				}
				if(i == (hCells - 1 ))
				{
					wallPiece = Instantiate (wallPrefab,	new Vector3(wallPiece.transform.position.x + cellsHeight ,wallPiece.transform.position.y, currentPosition.z), Quaternion.identity);
					wallPiece.transform.parent = GameObject.Find ("TileContainer").transform;
				}

			}
			// In the last row, each cell gets a bottom wall piece one cell below it. The last cell
			// overall and the first cell of that row extend the bottom wall by one piece on each
			// side.
			if( i >= (totalCell - hCells) ){

				GameObject wallPiece = Instantiate (wallTBPrefab,	new Vector3(currentPosition.x,currentPosition.y - cellsHeight , currentPosition.z), Quaternion.identity);
				wallPiece.transform.parent = GameObject.Find ("TileContainer").transform;

				if(i == (totalCell - 1 ))
				{
					wallPiece = Instantiate (wallTBPrefab,	new Vector3(wallPiece.transform.position.x + cellsHeight ,wallPiece.transform.position.y, currentPosition.z), Quaternion.identity);
					wallPiece.transform.parent = GameObject.Find ("TileContainer").transform;
				}

				if(i % hCells == 0)
				{
					wallPiece = Instantiate (wallTBPrefab,	new Vector3(wallPiece.transform.position.x  - cellsHeight,wallPiece.transform.position.y, currentPosition.z), Quaternion.identity);
					wallPiece.transform.parent = GameObject.Find ("TileContainer").transform;
				}
				
			}
			


			// The last cell of each row, where (i + 1) is a multiple of hCells, gets a side wall
			// one cellsWidth to its right.
			if (((i +1) % hCells) == 0) { 
				

				GameObject rightWall = Instantiate (wallPrefab,	new Vector3(currentPosition.x + (cellsWidth) ,currentPosition.y,currentPosition.z), Quaternion.identity);
				rightWall.transform.parent = GameObject.Find ("TileContainer").transform;

				
			}
			// The first cell of each row gets a side wall one cellsWidth to its left.
			if((i % hCells) == 0){
				
				
				GameObject leftWall = Instantiate (wallPrefab,	new Vector3(currentPosition.x - (cellsWidth) ,currentPosition.y,currentPosition.z), Quaternion.identity);
				leftWall.transform.parent = GameObject.Find ("TileContainer").transform;
			}
		
		
			Cell currentCell = new Cell(currentPosition.x,currentPosition.y,i,tilePrefab);
			cellsList.Add (currentCell);
			
			currentPosition = new Vector3(currentPosition.x + cellsWidth,currentPosition.y,currentPosition.z);
			
		
		}

		// Sprites are created only after every Cell exists, walking ids from last to first;
		// DrawSprite leaves each renderer hidden.
		for ( int i = cellsList.Count  - 1 ; i >= 0 ; i -- ) {
			cellsList [i].DrawSprite ();
		}


    }


	/// <summary>
	/// Returns the ids of a square of cells, up to 2 * distance + 1 on each side, centred on
	/// startCellId and clipped at the grid edges. The x loop is the outer one, so with hCells 50,
	/// cell 0 and distance 1 give 0, 50, 1, 51.
	/// </summary>
	public List<int> GetCellsInArea (int startCellId, int distance)
	{
		
		List<int> cells = new List<int>();
		
		CellCoord cc = ConvertIDToCellCoord(startCellId);

		
		int startX = Mathf.Max(cc.x - distance, 0);
		int endX = Mathf.Min(cc.x + distance, hCells - 1);
		
		int startY = Mathf.Max(cc.y - distance, 0);
		int endY = Mathf.Min(cc.y + distance, vCells - 1);
		
		// The fields of currentCoords are set without calling new, which compiles only for a
		// struct, so this one value is refilled for each cell.
		CellCoord currentCoords;
		for (int x = startX; x <= endX; x++) {
			for (int y = startY; y <= endY; y++) {

				currentCoords.x = x;
				currentCoords.y = y;
				cells.Add (ConvertCellCoordToCellId(currentCoords));
			}
		}
		
		return cells;
	}
	
	/// <summary>
	/// With hCells 50, id 123 gives x = 23 (the column) and y = 2 (the row).
	/// </summary>
	public CellCoord ConvertIDToCellCoord(int cellID)
	{
		return new CellCoord { x = cellID % hCells, y = cellID / hCells };
	}


	/// <summary>
	/// This is the inverse of ConvertIDToCellCoord: with hCells 50, (23, 2) gives 23 + 2 * 50 =
	/// 123.
	/// </summary>
	public int ConvertCellCoordToCellId(CellCoord cellCoord) 
	{
		return cellCoord.x + cellCoord.y * hCells;
	}


	/// <summary>
	/// Gives the neighbour in direction dir, or null when that step would leave the grid. An
	/// unknown dir leaves cellId at -1 and so returns null.
	/// </summary>
	public Cell GetNextCell (int dir,int currentCell)
	{
		int cellId = -1;

		if(dir == LEFT)
		{
            cellId = currentCell - 1;
			// A step left that crosses a row boundary is refused. With hCells 50, cell 50 gives 49
			// and (49 + 1) % 50 == 0, so the result is null; cell 0 gives -1, which fails the same
			// way.
			if( ( (cellId + 1) % hCells) == 0)
			{
				cellId = -1;
			}
		}
		if(dir == RIGHT)
		{
			cellId = currentCell + 1;
																					
			// Stepping right from the last column lands on a multiple of hCells; for example, cell
			// 49 gives 50, so the result is null.
			if( (cellId % hCells) == 0)
			{
				cellId = -1;
			}
		}
		if(dir == TOP)
		{
			cellId = currentCell - hCells;

			if(cellId < 0 )
			{
				cellId = -1;
			}
		}
		if(dir == DOWN)
		{
			cellId = currentCell + hCells;
			// An id equal to cellsList.Count passes this test and the one at the bottom, but
			// GetCell turns it into null.
			if(cellId > cellsList.Count )
			{
				cellId = -1;
			}
		}

	
		// A diagonal step must pass both the vertical bound and the row-wrap test of its
		// horizontal part.
		if( dir == TOPLEFT ){
			cellId = currentCell - hCells - 1;
			if( cellId < 0 || (( cellId + 1) % hCells) == 0){
				cellId = -1;
			}
		}
		
		if( dir == TOPRIGHT ){
			cellId = currentCell - hCells + 1;
			if( cellId < 0 || cellId % hCells == 0){
				cellId = -1;
			}
		}
		
		if( dir == DOWNLEFT ){
			cellId = currentCell + hCells - 1;
			if( cellId > cellsList.Count || (( cellId + 1) % hCells) == 0){
				cellId = -1;
			}
		}
		
		if( dir == DOWNRIGHT ){
			cellId = currentCell + hCells + 1;
			if( cellId > cellsList.Count || cellId % hCells == 0){
				cellId = -1;
			}
		}
		
		// dir -1 returns the starting cell itself.
		if( dir == -1 ){
			cellId = currentCell;

		}

		if (  cellId < 0 || cellId > cellsList.Count){
			return null;
		}
		
		
		
		return GetCell (cellId);


       
	}

	/// <summary>
	/// Returns null for any id outside 0 to Count - 1.
	/// </summary>
	public Cell GetCell (int id) {

		if (id < 0 || id >= cellsList.Count) {
			return null;
		}
		
		
		return cellsList [id];
	}

	/// <summary>
	/// Picks which side of a trail cell to use by counting crossings. Each side's line is walked to
	/// the grid edge, and an odd count on a side selects it, with LEFT tested first. For example,
	/// totalLeft 1 and totalRight 2 give LEFT. totalLeft 2 and totalRight 0 give -1, because both
	/// counts are even and the fallback needs both to be zero.
	/// </summary>
	public int GetBaseDir (Trail tail, int playerId) {
		
				int totalLeft = GetBaseDirRecursive (	GetCell(tail.currentCellId),GetCell(tail.currentCellId), playerId, tail.relativeLeft, 0);
				

		

				int totalRight = GetBaseDirRecursive (	GetCell(tail.currentCellId),GetCell(tail.currentCellId), playerId, tail.relativeRight, 0);
				
		
		

				// When neither line crosses anything, the fallback chooses the one side whose line
				// alone reaches a cell the player has captured. If both sides or neither side
				// reach one, the result is -1.
				if (totalLeft == 0 && totalRight == 0) {
					
					bool foundR = GetBaseDirRecursive2 (	GetCell(tail.currentCellId),GetCell(tail.currentCellId), playerId, tail.relativeRight);
					bool foundL = GetBaseDirRecursive2 (	GetCell(tail.currentCellId),GetCell(tail.currentCellId), playerId, tail.relativeLeft);

					if(foundR && !foundL) return RIGHT;
					if(foundL && !foundR) return LEFT;

					return -1;
					
				}
				if (totalLeft % 2 != 0) {
					
					return LEFT;
				}
				if (totalRight % 2 != 0) {
					
					return RIGHT;
				}
				return -1;
			}


	/// <summary>
	/// Walks in a straight line from cell until GetNextCell returns null, adding to nb through the
	/// recursion. A cell counts when it carries playerId, is not the start, is not captured by that
	/// player, and the next cell along does not carry playerId. So each unbroken run of such cells
	/// counts once, at its last cell. Recursion depth equals the number of cells up to the edge.
	/// </summary>
	public int GetBaseDirRecursive (Cell startCell,Cell cell, int playerId, int dir, int nb) {

		if( cell == null ) return nb;

		Cell nextCellB = GetNextCell (dir, cell.id);

		if (cell.playerId == playerId ) {
			if( !cell.captured || cell.owner != playerId )
			{
				if( cell.id != startCell.id  )  {

					if( nextCellB == null || nextCellB.playerId != playerId )
					{
						nb ++;
					}
				}
			}
		} 
		if(nextCellB != null)
		{

			nb = GetBaseDirRecursive (	startCell,nextCellB, playerId, dir, nb); 
		}

		return nb;
	}

	
	/// <summary>
	/// Follows dir until it meets a cell captured by playerId (true) or runs off the grid (false).
	/// startCell is only passed along.
	/// </summary>
	public bool GetBaseDirRecursive2 (Cell startCell,Cell cell, int playerId, int dir) {

		if( cell == null ) return false;
		

		if( cell.captured && cell.owner == playerId){
			return true;
		}

		Cell nextCellB = GetNextCell (dir, cell.id);

		return GetBaseDirRecursive2 (	startCell,nextCellB, playerId, dir); 
		
	}

	/// <summary>
	/// This is the entry point for the exit scan. The player's visited list must exist before the
	/// recursion casts it, so it is created here on first use.
	/// </summary>
	public bool ScanForExitFromCell(Cell cell,int  playerId,Color color, int tailDir){

		if (!scannedCells.ContainsKey (playerId)) {
			scannedCells.Add (playerId, new List<int> ());
		}

		bool isExit  = ScanForExitFromCellRecursive (cell,playerId,tailDir);

		
		Player funcPlayer = GameManager.instance.GetPlayerById (playerId);

		List<int> scannedCellsForPlayer = (List<int>) scannedCells[playerId];

		List<int> oponentPlayerToCheck = new List<int> ();

		
		// Each recorded cell leaves its previous owner's list, is captured, is flagged
		// justCaptured for the colour animation in AssignBottomborder, and joins this player's
		// list. The recursion never records a cell twice or one the player already owns, so
		// nothing is added twice.
		if (isExit) {
			
			
			for (int i = 0; i < scannedCellsForPlayer.Count; i ++ ){
				if(cellsList[scannedCellsForPlayer[i]].owner > 0 && cellsList[scannedCellsForPlayer[i]].owner != playerId )
				{
					// The cell is removed from the opponent here while its owner is still the
					// opponent. Capture then tries the same removal, which finds nothing, and
					// updates that opponent's score.
					GameManager.instance.GetPlayerById(cellsList[scannedCellsForPlayer[i]].owner).ownedCells.Remove(cellsList[scannedCellsForPlayer[i]]);
					if( !oponentPlayerToCheck.Contains(cellsList[scannedCellsForPlayer[i]].owner) ){
						oponentPlayerToCheck.Add(cellsList[scannedCellsForPlayer[i]].owner);
					}
				}
				cellsList [scannedCellsForPlayer[i]].Capture (playerId, color);
				cellsList [scannedCellsForPlayer[i]].justCaptured = true;

				funcPlayer.ownedCells.Add(cellsList [scannedCellsForPlayer[i]]);
			}

			// The loop walks a copy, because removing from a List while enumerating it with
			// foreach throws.
			foreach (Cell c in funcPlayer.ownedCells.ToArray() ) {
				if(c.owner != playerId )
				{
					funcPlayer.ownedCells.Remove(c);
				}
			}
			funcPlayer.score = funcPlayer.ownedCells.Count;

			if(funcPlayer.isPlayer)
			{
				// Only a human player's cells are checked: the loop counts owned cells whose id is
				// one of four fixed values and reports that count to the quest system as
				// corner_taken.
				int cornerCount=0;
					foreach (Cell cc in funcPlayer.ownedCells.ToArray() ) {
						
					if(cc.id == 0 || cc.id == 6399 || cc.id == 79 || cc.id == 6320)
					{
						cornerCount++;
						
					}
							
				}

				QuestManager.instance.AddData("corner_taken",cornerCount);
				
			}


			// Only opponents who lost a cell in this capture are checked, and each one left with
			// no cells dies.
			foreach( int oPlayer in oponentPlayerToCheck )
			{
				Player opp = GameManager.instance.GetPlayerById(oPlayer);
				if(opp != null && opp.ownedCells.Count <= 0 )
				{
					opp.Die(true,true);
				}
			}
			


		} 	

		// Runs whether or not an exit was found, so every scan starts from an empty visited list.
		scannedCellsForPlayer.Clear ();
		scannedCells [playerId] = new List<int> ();


		return isExit;
	}



	/// <summary>
	/// Returns false if the fill can reach an outer cell that does not carry this player's id;
	/// otherwise it returns true, with the cells visited recorded in the player's list. A cell
	/// already in the list returns true at once, which stops loops.
	/// </summary>
	public bool ScanForExitFromCellRecursive(Cell cell,int  playerId,int tailDir){

		if(cell == null ) return false;

		
		List<int> scannedCellsForPlayer = (List<int>) scannedCells[playerId];
		
		if(scannedCellsForPlayer.IndexOf (cell.id) >= 0) return true;

		
		bool isValid = true;


		// An edge cell that does not carry this player's id means the region touches the outside.
		// Setting isValid to false also stops the neighbour loop below.
		if( checkIfEdge(cell) && cell.playerId != playerId){
			
			isValid = false;

		}
	



		// Only valid cells that the player does not already own are recorded for capture.
		if (isValid && cell.owner != playerId) {
			scannedCellsForPlayer.Add (cell.id);
		}





		// The player's own captured cells bound the fill: they are not recorded and are not
		// expanded.
		if (cell.captured == true && cell.owner == playerId) {
			return true;
		}


		int [] dirList = new int [] {DOWN,LEFT,RIGHT,TOP,TOPLEFT,TOPRIGHT,DOWNLEFT,DOWNRIGHT};


		Player p = GameManager.instance.GetPlayerById (playerId);
		
		Trail playerTrail = p.GetTailAtCell (cell.id);
		
		// The trail segment at this cell supplies the single direction in which the fill may leave
		// the trail: relativeRight for tailDir RIGHT, relativeLeft for LEFT.
		int dirExitToCheck = -1;
		
		if (playerTrail != null) {
			if( tailDir == RIGHT )
			{
				dirExitToCheck = playerTrail.relativeRight;
			}
			
			if(tailDir == LEFT )
			{
				dirExitToCheck = playerTrail.relativeLeft;
			}
			
		}

		
		
		foreach (int dir in dirList) {
			
			Cell nextCell = GetNextCell(dir,cell.id);


			if(nextCell != null && isValid  )
			{

				// From a cell off the trail the fill spreads in all eight directions. From a trail
				// cell it only follows other trail cells or the chosen exit direction, so it stays
				// on one side of the line. Once isValid is false, the remaining neighbours are
				// skipped.
				if( cell.playerId != playerId || nextCell.playerId == playerId || dirExitToCheck == dir ){
				

					isValid = isValid && ScanForExitFromCellRecursive(nextCell,playerId,tailDir);
				
				}
				
			}
		}
		
		return isValid;
	}


	/// <summary>
	/// If the player's list already holds this cell, it returns true at once. Otherwise it checks
	/// the cell and, when the check reports an orphan, releases every cell id in the player's list,
	/// takes those cells out of ownedCells and resets the score.
	/// </summary>
	public bool ScanForOrphanZone(Cell cell,int playerId){

		if (!scannedOrphanCells.ContainsKey (playerId)) {
			scannedOrphanCells.Add (playerId, new List<int> ());
		}

		List<int> scannedCellsForPlayer = (List<int>) scannedOrphanCells[playerId];

		if (scannedCellsForPlayer.IndexOf (cell.id) >= 0) return true;

		Debug.Log ("Scan for Orphan "+playerId);
		Player p = GameManager.instance.GetPlayerById (playerId);

		bool isOrphan = ScanForOrphanZoneRecursive (cell, playerId,p.currentCellId);
		
		
		if (isOrphan) {
			
			foreach(int c in scannedCellsForPlayer )
			{
				cellsList [c].Release ();
				p.ownedCells.Remove(cellsList [c]);
				
				
			}
			p.score = p.ownedCells.Count;

			
		} 
		
		
		// The list is emptied after every call, whatever the result.
		scannedCellsForPlayer.Clear ();

		return isOrphan;
	}

	public bool ScanForOrphanZoneRecursive(Cell cell,int  playerId,int currentCellId){

		if (cell == null)return false;

		List<int> scannedCellsForPlayer = (List<int>) scannedOrphanCells[playerId];
		
		if(scannedCellsForPlayer.IndexOf (cell.id) >= 0) return true;




		// && binds tighter than ||, so the test reads (not captured and carries playerId) or is
		// the player's current cell; either one returns false.
		if( !cell.captured &&  cell.playerId == playerId || cell.id == currentCellId ){
			return false;
		}
		
		
		return true;
	}

	/// <summary>
	/// Marks cells in the first or last column, in the first row, or in the last row. With hCells
	/// and vCells both 50, id 2450 is an edge cell because 2450 &gt;= 50 * 49, while id 120 is not
	/// (its remainders are 20 and 21, and it lies between 50 and 2450).
	/// </summary>
	public bool checkIfEdge(Cell cell)
	{
		if (cell == null) {
			return false;
		}

		if (cell.id % hCells == 0 || (cell.id +1) % hCells == 0 || cell.id <=hCells || cell.id >= (hCells * (vCells -1 ) ) ) {
			return true;
		}
		return false;
	}

    
}

/// <summary>
/// Holds one cell's grid position, its ownership and the sprite, wall and diamond objects drawn for
/// it. playerId and owner are separate: Capture sets both, Release clears owner and clears playerId
/// only when the two match, and the scans in CellManager treat a cell that carries a player's id
/// but is not captured by that player as that player's line.
/// </summary>
public class Cell {

	
	public float x;
	public float y;
	
	public int id;
	public Vector3 position;
	GameObject prefab;
	public GameObject prefabInstance;
	public GameObject prefabCapturedInstance;
	public int playerId;
	public int owner;
	SpriteRenderer sprite;
	public int orderId;
	public bool captured;
	public bool justCaptured = false;
	public bool isCorner = false;
	Color destinationColor;
	bool cornerChoosed;
	public Tile tile;
	public Color cellColor;
	public bool isBorder = false;
	/// <summary>
	/// Every tween that changeColor starts goes in here, so killTweens can stop them before a new
	/// colour tween begins.
	/// </summary>
	List<Tweener> currentTweeners;

	public bool isWall = false;
	public bool haveDiamond = false;

	GameObject attachedWall;
	GameObject diamond;
	Tweener diamondTweener;
	Tweener diamondTweener2;

	public bool isSpawnable = true;

	/// <summary>
	/// Only initialised in the shown code.
	/// </summary>
	public List<int> foldedDir = new List<int>();


	/// <summary>
	/// Stores the position with z 0 and creates no GameObject. DrawSprite must run before
	/// changeColor, Capture or any border method, because they use sprite and tile.
	/// </summary>
	public Cell(  float pX,float pY, int pId, GameObject pPrefab ){

		x = pX;
		y = pY;
		
		id = pId;
		
		position = new Vector3(x,y,0);
		
		 prefab = pPrefab;

		currentTweeners = new List<Tweener> ();


		
	}
	public void DrawSprite(){


		// The tile is placed at z -1 with sorting order 3200. Its renderer stays disabled until
		// Capture or a finished colour tween turns it on. The prefab must carry both a Tile and a
		// SpriteRenderer.
		prefabInstance =   UnityEngine.Object.Instantiate (prefab,	new Vector3(position.x,position.y , -1), Quaternion.identity);

		tile  = prefabInstance.GetComponent<Tile>();

		tile.id= id;
		
		prefabInstance.transform.parent =  GameObject.Find("TileContainer").transform;
		
		sprite = prefabInstance.GetComponent<SpriteRenderer>();
		
		
		sprite.sortingOrder  = 3200;
		
		
		prefabInstance.GetComponent<SpriteRenderer>().enabled = false;
		
		
	}

	public void killTweens(){
		foreach ( Tweener cT in currentTweeners  ) {
			cT.Kill(false);
		}
	}
	/// <summary>
	/// When destroy is false, the sprite starts at the target RGB with alpha 0 and fades in. When
	/// destroy is true, it fades its current colour to alpha 0.
	/// </summary>
	public void  changeColor ( Color pcolor, bool anim = true,bool destroy = false ){

		killTweens ();

		destinationColor = pcolor;


		float animSpeed = UnityEngine.Random.Range (0.2f, 0.8f);
		if (!anim) {
			animSpeed = 0;
		}

		animSpeed = 0.8f;

		if (!destroy) {
			sprite.color = new Color (destinationColor.r,destinationColor.g,destinationColor.b,0);
		} else {
			destinationColor = new Color (sprite.color.r,sprite.color.g,sprite.color.b,0);
		}

		Tweener cT;
		cT = DOTween.To(() => sprite.color, color => sprite.color = color, destinationColor, animSpeed).OnComplete(delegate {
			
			sprite.color = destinationColor;
			this.sprite.enabled = true;
			
			// The reset to white and hidden runs only if the cell is still unowned when the fade
			// ends, so a cell captured again during the fade stays visible.
			if( destroy  && owner == 0){
				sprite.color = Color.white;
				this.sprite.enabled = false;
			}
			
		});

		currentTweeners.Add(cT);
	
	}


	public void Capture (int pPlayerId, Color col, bool anim = true ) {

	
		bool isCurrentPlayer = false;

		if (CellManager.instance.mainPlayer != null) {
			if (pPlayerId == CellManager.instance.mainPlayer.GetComponent<Player>().playerId) {
				isCurrentPlayer = true;
			}
		}

		
		// The main player cannot capture a wall cell; other players can.
		if (isWall && isCurrentPlayer) {
			return;
		}

		if ( owner > 0 && owner != pPlayerId){

			Player oponentPlayer = GameManager.instance.GetPlayerById(owner);

			oponentPlayer.ownedCells.Remove(this);
			oponentPlayer.score = oponentPlayer.ownedCells.Count;

			

		}

		// Quest counters only track the main player. The owner test still sees the previous owner,
		// because owner is changed further down.
		if (isCurrentPlayer) {
			
			
			QuestManager.instance.IncrementTemporaryData ("score", 1);
	
			if ( owner > 0 && owner != pPlayerId ){

				QuestManager.instance.IncrementTemporaryData ("stealedZones", 1);

			}
		}


		// Capture does not set sprite.color; AssignBottomborder chooses the colour afterwards.
		captured = true;
		playerId = pPlayerId;
		owner = playerId;
		cellColor = col;
		tile.owner = playerId;
		tile.captured = this.captured;



		sprite.sprite = CellManager.instance.tileCapturedSprite;

		this.sprite.enabled = true;
		
		this.sprite.sortingOrder = 3200;

	}

	/// <summary>
	/// Chooses the tile's sprite, sort order and colour. If the cell below exists and is neither
	/// captured nor a wall, it uses a border sprite with sort order 3201, or 3101 plus the avatar
	/// index when the owner has an avatar. Otherwise it uses the plain tile with 3200, or 3102 plus
	/// the index. An avatar at index 2 therefore gives a border order of 3103 and a tile order of
	/// 3104. In the last row the cell below is null, so the plain tile is used.
	/// </summary>
	public void AssignBottomborder()
	{

		Player ownerPlayer = GameManager.instance.GetPlayerById(owner);

		Cell nCell = CellManager.instance.GetNextCell (CellManager.DOWN, this.id);
			
			if(nCell != null && !nCell.captured && !nCell.isWall)

			{
				
				Sprite border = ColorManager.instance.GetBorderTileByColor(cellColor);
				
				if(border != null){
					sprite.sprite = border;
					destinationColor = Color.white;
					isBorder = true;
					
					sprite.sortingOrder    = 3201;
					
					if( ownerPlayer != null && ownerPlayer.avatar != string.Empty ){
						

						sprite.sprite = AvatarController.instance.GetTileBordure(ownerPlayer.avatar);
						
						destinationColor = Color.white;


						sprite.sortingOrder    = 3101 + AvatarController.instance.GetIndexForName(ownerPlayer.avatar);
						
					}
				}
				
			}
			else{

				sprite.sprite = CellManager.instance.tileCapturedSprite;
				sprite.sortingOrder = 3200;
				destinationColor = cellColor;
				isBorder = false;

				if( ownerPlayer != null && ownerPlayer.avatar != string.Empty ){
					
					
					
					sprite.sprite = AvatarController.instance.GetTile(ownerPlayer.avatar);

					destinationColor = Color.white;


					sprite.sortingOrder    = 3102 + AvatarController.instance.GetIndexForName(ownerPlayer.avatar);
					

					
				}
				
			}
			
			
			// Bot cells are darkened by 5 percent, so a channel at 1.0 becomes 0.95.
			if( ownerPlayer != null && ownerPlayer.isPlayer == false )
			{
				destinationColor = new Color( destinationColor.r - destinationColor.r*0.05f, destinationColor.g - destinationColor.g*0.05f, destinationColor.b -(destinationColor.b*0.05f), destinationColor.a);
			}


			// A newly captured cell fades in through changeColor; any other cell takes the colour
			// at once.
			if (justCaptured) {
				changeColor ( destinationColor,true,false);
			}else{
				sprite.color = destinationColor;
			}

		
		// When the cell above belongs to a different owner, it loses its border sprite and goes
		// back to its plain tile, with the same avatar and bot-darkening rules.
		Cell tCell = CellManager.instance.GetNextCell (CellManager.TOP, this.id);
		
		
		if (tCell != null && tCell.captured && tCell.owner != owner ) {
			

			tCell.sprite.sprite = CellManager.instance.tileCapturedSprite;


			tCell.sprite.color = tCell.cellColor;


			Player toppPlayer = GameManager.instance.GetPlayerById(tCell.owner);

			if( toppPlayer != null && toppPlayer.avatar != string.Empty ){
				
				tCell.sprite.sprite = AvatarController.instance.GetTile(toppPlayer.avatar);
				tCell.sprite.color = Color.white;
			}


			if(toppPlayer != null && toppPlayer.isPlayer == false)
			{
				tCell.sprite.color = new Color( tCell.sprite.color.r - tCell.sprite.color.r*0.05f, tCell.sprite.color.g - tCell.sprite.color.g*0.05f, tCell.sprite.color.b -(tCell.sprite.color.b*0.05f), tCell.sprite.color.a);
			}

		}
		
	
	}

	public void PushCell()
	{


	}

	public void PullCell()
	{

	}

	/// <summary>
	/// When the cell above belongs to a different owner, it gets the border sprite. Release calls
	/// this before clearing owner, because the comparison needs the current owner: with owner
	/// already 0, every captured cell above would match, including cells of this same owner.
	/// </summary>
	public void AssignBorderToTopCells()
	{
		
		Cell tCell = CellManager.instance.GetNextCell (CellManager.TOP, this.id);
		
		
		if (tCell != null && tCell.captured && tCell.owner != owner ) {
			
			tCell.sprite.sprite = ColorManager.instance.GetBorderTileByColor(tCell.cellColor);
			
			tCell.sprite.color = Color.white;
			tCell.isBorder = true;
			
			Player toppPlayer = GameManager.instance.GetPlayerById(tCell.owner);
			
			
			if( toppPlayer != null && toppPlayer.avatar != string.Empty ){
				
				
				tCell.sprite.sprite = AvatarController.instance.GetTileBordure(toppPlayer.avatar);
				
				tCell.sprite.color = Color.white;
			}

			if(toppPlayer != null && toppPlayer.isPlayer == false)
			{
				tCell.sprite.color = new Color( tCell.sprite.color.r - tCell.sprite.color.r*0.05f, tCell.sprite.color.g - tCell.sprite.color.g*0.05f, tCell.sprite.color.b -(tCell.sprite.color.b*0.05f), tCell.sprite.color.a);
			}
		}
	}

	/// <summary>
	/// Chooses a corner sprite from the captured neighbours. The loop walks dirList until it finds
	/// a neighbour with the same owner, so scanned.Count is that neighbour's index plus one. Without
	/// one, it stops at the end of dirList and no corner is chosen.
	/// </summary>
	public void AssignCorner(  ) {
		

		int [] dirList = new int [] { CellManager.TOP,CellManager.RIGHT, CellManager.DOWN,CellManager.LEFT,CellManager.TOPLEFT,CellManager.TOPRIGHT,CellManager.DOWNLEFT,CellManager.DOWNRIGHT};
		
		List<int> scanned = new List<int>();
		
		bool stop = false;
		
		while (stop == false && scanned.Count < dirList.Length) {
			
			// Every index is appended whether or not the neighbour exists, so scanned always holds
			// dirList in order up to the stopping point.
			Cell nextCell = CellManager.instance.GetNextCell( dirList[ scanned.Count],this.id );
			
			if( nextCell != null ){
				
				scanned.Add(dirList[ scanned.Count]);
				
				if( nextCell.captured  &&  nextCell.owner == owner ){
				
					stop = true;

				}
				
			}else
			{
				scanned.Add(dirList[ scanned.Count]);
			}
			
			
			
		}
		
		// A count of 3 means the loop stopped at DOWN, after TOP and RIGHT did not match. The for
		// loop sees TOP, RIGHT and DOWN in that order, and each match overwrites choosenSprite, so
		// DOWN's entry, index 3, is the sprite used. The tile side fields are set for all three
		// directions.
		if (scanned.Count == 3) {
			

			
			Sprite choosenSprite = CellManager.instance.tileCapturedCorner [0];
			
			for (int i =0; i < scanned.Count; i++) {
				if( scanned[i] == CellManager.RIGHT ){
					
					choosenSprite = CellManager.instance.tileCapturedCorner [0];
					
					
					if(tile.rightCellId == -1)tile.rightCellId = this.id;
					
					tile.rightCellOwner = this.owner;
					
					
				}
				
				if( scanned[i] == CellManager.DOWN ){
					
					choosenSprite = CellManager.instance.tileCapturedCorner [3];
					
					if(tile.downCellId == -1)tile.downCellId = this.id;
					
					tile.downCellOwner = this.owner;
					
				}
				
				if( scanned[i] == CellManager.LEFT ){
					
					choosenSprite = CellManager.instance.tileCapturedCorner[2];
					
					if(tile.leftCellId == -1)tile.leftCellId = this.id;
					
					tile.leftCellOwner = this.owner;
					
				}
				
				if( scanned[i] == CellManager.TOP ){
					
					choosenSprite = CellManager.instance.tileCapturedCorner [1];
					
					if(tile.topCellId == -1)tile.topCellId = this.id;
					
					tile.topCellOwner = this.owner;
					
				}
				
			}
			
			
			this.isCorner = true;
			this.sprite.sprite = choosenSprite;
			this.cornerChoosed = true ; 
			
			tile.CheckCorner ();
			
			
			
		}
		

		// A count of 2 means the first neighbour with the same owner was RIGHT. The diagonals are
		// then tested one block at a time; a later block that matches overwrites the sprite and
		// calls CheckCorner again.
		if (scanned.Count == 2) {
			
			Cell topLeft = CellManager.instance.GetNextCell( CellManager.TOPLEFT,this.id );
			Cell topRight = CellManager.instance.GetNextCell( CellManager.TOPRIGHT,this.id );
			Cell downLeft = CellManager.instance.GetNextCell( CellManager.DOWNLEFT,this.id );
			Cell downRight = CellManager.instance.GetNextCell( CellManager.DOWNRIGHT,this.id );


			// Each test of the form "X != null && !X.captured || (X != null && X.captured &&
			// X.owner != owner)" means the diagonal cell exists and is not captured by this cell's
			// owner.
			if( ( topLeft != null && !topLeft.captured || ( topLeft != null && topLeft.captured && topLeft.owner != this.owner ) ) && ( topRight != null && !topRight.captured || ( topRight != null && topRight.captured && topRight.owner != this.owner ) ) ){

				if( scanned.Contains( CellManager.DOWN)  ){
				  
					
					
					Sprite choosenSprite = CellManager.instance.tileCapturedCorner [1];
					
					if(tile.topCellId == -1)tile.topCellId = this.id;
					
					tile.topCellOwner = this.owner;
					
					this.isCorner = true;
					this.sprite.sprite = choosenSprite;
					this.cornerChoosed = true ; 
					tile.CheckCorner ();
					
					

					
					
				}else
				{
	
					if(downLeft != null && !downLeft.captured || ( downLeft != null && downLeft.captured && downLeft.owner != this.owner )  ){

						Sprite choosenSprite = CellManager.instance.tileCapturedCorner [3];
						
						if(tile.downCellId == -1)tile.downCellId = this.id;
						
						tile.downCellOwner = this.owner;
						
						this.isCorner = true;
						this.sprite.sprite = choosenSprite;
						this.cornerChoosed = true ; 
						tile.CheckCorner ();
						

					}
				}
				
				
				
				
			}
			if ( (  downLeft != null && !downLeft.captured || ( downLeft != null && downLeft.captured && downLeft.owner != this.owner ) ) && ( downRight != null && !downRight.captured || ( downRight != null && downRight.captured && downRight.owner != this.owner ) ) ) {
				
				if( scanned.Contains( CellManager.TOP)  ){
					
					
					
					Sprite choosenSprite = CellManager.instance.tileCapturedCorner [3];
					
					if(tile.downCellId == -1)tile.downCellId = this.id;
					
					tile.downCellOwner = this.owner;
					
					this.isCorner = true;
					this.sprite.sprite = choosenSprite;
					this.cornerChoosed = true ; 
					tile.CheckCorner ();
					
					
					
				}else
				{
	
					if( ( topLeft != null && !topLeft.captured || ( topLeft != null && topLeft.captured && topLeft.owner != this.owner ) ) ){

						Sprite choosenSprite = CellManager.instance.tileCapturedCorner [1];
						
						if(tile.topCellId == -1)tile.topCellId = this.id;
						
						tile.topCellOwner = this.owner;
						
						this.isCorner = true;
						this.sprite.sprite = choosenSprite;
						this.cornerChoosed = true ; 
						tile.CheckCorner ();
						

					}
				}
				
			}
			
				if ( ( topRight != null && !topRight.captured || ( topRight != null && topRight.captured && topRight.owner != this.owner ) ) && ( downRight != null && !downRight.captured || ( downRight != null && downRight.captured && downRight.owner != this.owner ) ) ) {
					
					if( scanned.Contains( CellManager.LEFT)  ){
						
						
						
						Sprite choosenSprite = CellManager.instance.tileCapturedCorner [0];
						
						if(tile.rightCellId == -1)tile.rightCellId = this.id;
						
						tile.rightCellOwner = this.owner;
						
						this.isCorner = true;
						this.sprite.sprite = choosenSprite;
						this.cornerChoosed = true ; 
						tile.CheckCorner ();
						
						
						
					}else
					{	

						if( ( topLeft != null && !topLeft.captured || ( topLeft != null && topLeft.captured && topLeft.owner != this.owner ) ) )
						{
							Sprite	choosenSprite = CellManager.instance.tileCapturedCorner [2];
							
							if(tile.leftCellId == -1)tile.leftCellId = this.id;
							
							tile.leftCellOwner = this.owner;
							
							this.isCorner = true;
							this.sprite.sprite = choosenSprite;
							this.cornerChoosed = true ; 
							tile.CheckCorner ();
							

						}
					}
					
				}
			
				
				if ( topLeft != null && !topLeft.captured || ( topLeft != null && topLeft.captured && topLeft.owner != this.owner ) ) {
					
					if(	scanned.Contains( CellManager.DOWN))
					{
						
						
						
						Sprite choosenSprite = CellManager.instance.tileCapturedCorner [2];
						
						if(tile.leftCellId == -1)tile.leftCellId = this.id;
						
						tile.leftCellOwner = this.owner;
						
						this.isCorner = true;
						this.sprite.sprite = choosenSprite;
						this.cornerChoosed = true ; 
						tile.CheckCorner ();
						
						
						
					}else{
					
							if( ( topRight != null && !topRight.captured || ( topRight != null && topRight.captured && topRight.owner != this.owner ) ) )
							{
								Sprite choosenSprite = CellManager.instance.tileCapturedCorner [1];
								
								if(tile.topCellId == -1)tile.topCellId = this.id;
								
								tile.topCellOwner = this.owner;
								
								this.isCorner = true;
								this.sprite.sprite = choosenSprite;
								this.cornerChoosed = true ; 
								tile.CheckCorner ();

							}
						}
					
					
					
					
				}
				if (  downLeft != null && !downLeft.captured || ( downLeft != null && downLeft.captured && downLeft.owner != this.owner ) ) {
					
					if(	scanned.Contains( CellManager.TOP))
					{
						
						
						
						Sprite choosenSprite = CellManager.instance.tileCapturedCorner [3];
						
						if(tile.downCellId == -1)tile.downCellId = this.id;
						
						tile.downCellOwner = this.owner;
						
						this.isCorner = true;
						this.sprite.sprite = choosenSprite;
						this.cornerChoosed = true ; 
						tile.CheckCorner ();
						
						
						
					}else{
						
						if( ( topLeft != null && !topLeft.captured || ( topLeft != null && topLeft.captured && topLeft.owner != this.owner ) ) )
						{
							Sprite choosenSprite = CellManager.instance.tileCapturedCorner [2];
							
							if(tile.leftCellId == -1)tile.leftCellId = this.id;
							
							tile.leftCellOwner = this.owner;
							
							this.isCorner = true;
							this.sprite.sprite = choosenSprite;
							this.cornerChoosed = true ; 
							tile.CheckCorner ();

						}
					}
					
					
					
					
				}
				

				if ( topRight != null && !topRight.captured || ( topRight != null && topRight.captured && topRight.owner != this.owner ) ) {
					
					if(	scanned.Contains( CellManager.LEFT))
					{
						
						
						
						Sprite choosenSprite = CellManager.instance.tileCapturedCorner [1];
						
						if(tile.topCellId == -1)tile.topCellId = this.id;
						
						tile.topCellOwner = this.owner;
						
						this.isCorner = true;
						this.sprite.sprite = choosenSprite;
						this.cornerChoosed = true ; 
						tile.CheckCorner ();
						
						
						
					}else{
						
						if( ( downRight != null && !downRight.captured || ( downRight != null && downRight.captured && downRight.owner != this.owner ) ) )
						{
							
							Sprite choosenSprite = CellManager.instance.tileCapturedCorner [0];
							
							
							if(tile.rightCellId == -1)tile.rightCellId = this.id;
							
							tile.rightCellOwner = this.owner;
							
							
							this.isCorner = true;
							this.sprite.sprite = choosenSprite;
							this.cornerChoosed = true ; 
							tile.CheckCorner ();
							
							
						}
					}
					
					
					
					
				}
				
				if ( downRight != null && !downRight.captured || ( downRight != null && downRight.captured && downRight.owner != this.owner ) ) {
					
					if(	scanned.Contains( CellManager.LEFT))
					{
						
						
						
						Sprite choosenSprite = CellManager.instance.tileCapturedCorner [2];
						
						if(tile.rightCellId == -1)tile.rightCellId = this.id;
						
						tile.rightCellOwner = this.owner;
						
						this.isCorner = true;
						this.sprite.sprite = choosenSprite;
						this.cornerChoosed = true ; 
						tile.CheckCorner ();
						
						
						
					}else{
						
						if( ( topRight != null && !topRight.captured || ( topRight != null && topRight.captured && topRight.owner != this.owner ) ) )
						{
							Sprite choosenSprite = CellManager.instance.tileCapturedCorner [0];
							
							
							if(tile.rightCellId== -1)tile.rightCellId = this.id;
							
							tile.rightCellOwner = this.owner;
							
							
							this.isCorner = true;
							this.sprite.sprite = choosenSprite;
							this.cornerChoosed = true ; 
							tile.CheckCorner ();
							
							
						}
					}
					
					
					
					
				}
				
			
			
		}
		// This applies only when the tile reports four captured neighbours. A corner flag is set
		// when the owners recorded for its two sides differ, and any three flags set pick a
		// sprite. For example, top 1, left 2, right 3 and down 2 set tl, tr and br but not bl, so
		// only the block for index 2 runs.
		int nbNeigh = tile.GetNbNeighbourCaptured ();

		if (nbNeigh == 4 ) {
			
			bool tl = false;
			bool tr = false;
			bool bl = false;
			bool br = false;



			if( tile.topCellOwner != tile.leftCellOwner )
			{
				tl = true;

			}
			if( tile.topCellOwner != tile.rightCellOwner  )
			{
				tr = true;


            }
			if( tile.rightCellOwner != tile.downCellOwner )
			{
				br = true;


			}
			if( tile.leftCellOwner != tile.downCellOwner )
			{
				bl = true;

            }

			
			
			if( (tr && tl && bl)  )
			{
					Sprite choosenSprite = CellManager.instance.tileCapturedCorner [1];
					
					if(tile.topCellId == -1)tile.topCellId = this.id;
					
					tile.topCellOwner = this.owner;
					
					this.isCorner = true;
					this.sprite.sprite = choosenSprite;
					this.cornerChoosed = true ; 
				tile.CheckCorner ();
				
			}
			if( (tr && tl && br)  )
			{
					Sprite choosenSprite = CellManager.instance.tileCapturedCorner [2];
					
					if(tile.leftCellId == -1)tile.leftCellId = this.id;
					
					tile.leftCellOwner = this.owner;
					
					this.isCorner = true;
					this.sprite.sprite = choosenSprite;
					this.cornerChoosed = true ; 
				tile.CheckCorner ();
			}
			if( (bl && br && tr)  )
			{
					Sprite choosenSprite = CellManager.instance.tileCapturedCorner [0];
					
					
					if(tile.rightCellId == -1)tile.rightCellId = this.id;
					
					tile.rightCellOwner = this.owner;
					
					
					this.isCorner = true;
					this.sprite.sprite = choosenSprite;
					this.cornerChoosed = true ; 
				tile.CheckCorner ();
			}
			
			
			if( (bl && br && tl)  )
			{
					Sprite choosenSprite = CellManager.instance.tileCapturedCorner [3];
					
					if(tile.downCellId == -1)tile.downCellId = this.id;
					
					tile.downCellOwner = this.owner;
					
					this.isCorner = true;
					this.sprite.sprite = choosenSprite;
					this.cornerChoosed = true ; 
				tile.CheckCorner ();
			}
			
			
			
		}


	}

	/// <summary>
	/// Clears ownership and starts the fade-out in changeColor. AssignBorderToTopCells has to run
	/// first, because it compares owners before owner is set to 0.
	/// </summary>
	public void Release(){

		AssignBorderToTopCells ();

		this.captured = false;

		if (playerId == owner) {
			playerId = 0;
		}


		owner = 0;
		tile.owner = 0;
		tile.captured = false;
		justCaptured = false;
		changeColor (Color.white,true,true);

	}


	/// <summary>
	/// No diamond goes on a wall. Cell is not a MonoBehaviour, so the five-second timer runs as a
	/// coroutine on CellManager.instance.
	/// </summary>
	public void SpawnDiamond()
	{

		if (!isWall) {
			haveDiamond = true;
			diamond = UnityEngine.Object.Instantiate (CellManager.instance.diamondPrefab,position, Quaternion.identity);
			diamond.transform.parent =  GameObject.Find("TileContainer").transform;

			CellManager.instance.StartCoroutine(AutoDestroyDiamond());
		}
	}


	/// <summary>
	/// The diamond object is created at this cell's position and stored in this cell's field, but
	/// it is the target cell that gets haveDiamond set. The controller is told the target, and the
	/// animator is started with the given trigger name.
	/// </summary>
	public void SpawnDiamond(string animation, Cell targetCell)
	{

		targetCell.haveDiamond = true;
		diamond = UnityEngine.Object.Instantiate (CellManager.instance.SpawnedDiamondPrefab,position, Quaternion.identity);
		diamond.transform.parent =  GameObject.Find("TileContainer").transform;

		diamond.GetComponentInChildren<SpawnedDiamondController> ().targetCell = targetCell;

		Animator animatorController = diamond.GetComponentInChildren<Animator> ();

		animatorController.SetTrigger (animation);
	}

	public void removeDiamond()
	{
		// Does nothing unless haveDiamond is set. Both fade tweens are killed so that neither one
		// reaches its completion callback after the object is gone.
		if (haveDiamond) {
			haveDiamond = false;
			if( diamond != null )
			{
				UnityEngine.Object.Destroy(diamond);
				if(diamondTweener != null ){
					diamondTweener.Kill();
				}
				if(diamondTweener2 != null ){
					diamondTweener2.Kill();
				}

			}

		}
	}

	/// <summary>
	/// After five seconds, if the diamond is still there, it plays the Clignote trigger on the
	/// animDiamond child. It then fades the tileDiamond child over two seconds toward this cell's
	/// tile RGB at alpha 0 and removes the diamond when the fade completes.
	/// </summary>
	public IEnumerator AutoDestroyDiamond() {
		yield return new WaitForSeconds(5f);

		if (haveDiamond && diamond != null ) {

			GameObject animDiamond = diamond.transform.FindChild ("animDiamond").gameObject;
			animDiamond.GetComponent<Animator>().SetTrigger("Clignote");

			SpriteRenderer sprite2 = diamond.transform.FindChild ("tileDiamond").gameObject.GetComponent<SpriteRenderer>();
			Color destinationColor2 = new Color(sprite.color.r,sprite.color.g,sprite.color.b,0);
			
			diamondTweener2 = DOTween.To(() => sprite2.color, color => sprite2.color = color, destinationColor2, 2).OnComplete(delegate {
				
				removeDiamond();

			});

		}



	}
	/// <summary>
	/// Asks the map whether this id is a wall. The counter rises on every call that gets a yes,
	/// even for a cell that is already a wall, but the wall object is only built once. wallPrefab
	/// is used when the cell below is a wall or there is no cell below; otherwise wallTBPrefab is
	/// used. Its sort order of 4000 draws it above the tiles at 3200.
	/// </summary>
	public void CheckAndSetIfIsWall(){
		if (Map.GetIfIsWall (this.id)) {
			CellManager.instance.nbInnerWalls++;
			if( !isWall )
			{
				isWall = true;
				GameObject currentWall;

				Cell pCell =  CellManager.instance.GetNextCell(CellManager.DOWN,id);

				if(pCell != null )
				{
					if(pCell.isWall)
					{
						currentWall = UnityEngine.Object.Instantiate (CellManager.instance.wallPrefab,position, Quaternion.identity);
					}
					else{
						currentWall = UnityEngine.Object.Instantiate (CellManager.instance.wallTBPrefab,position, Quaternion.identity);
					}
				}else{
					currentWall = UnityEngine.Object.Instantiate (CellManager.instance.wallPrefab,position, Quaternion.identity);
				}




				currentWall.transform.parent =  GameObject.Find("TileContainer").transform;

				currentWall.GetComponent<SpriteRenderer>().sortingOrder = 4000;

				attachedWall = currentWall;


				isSpawnable = false;

			}
		}else{

			removeWall();

		}
	}
	/// <summary>
	/// isSpawnable becomes true on every call, and the wall object is destroyed only if the cell
	/// was a wall.
	/// </summary>
	public void removeWall(){
		isSpawnable = true;
		if (isWall) {
			isWall = false;
            if(attachedWall != null )
            {
			    UnityEngine.Object.Destroy( attachedWall) ;
			    attachedWall = null;
            }
		}
	}


}
