/// <summary>
/// Something that can take over the move of a block (a fan's wind, a slime being crushed): the block
/// manager asks each registered handler before a block moves.
/// </summary>
public interface IBlockMoveHandler
{
	void UpdateHandleBlockMoveArea();
	bool CanTriggerMaterialChange(BtmBlockBase _block);
	bool CanHandleBlockMove(BtmBlockBase _block, MoveInfo _moveInfo, out int _dirx, out int _diry);
	void HandleBlockMove(BtmBlockBase _block, int _dirx, int _diry);
}
