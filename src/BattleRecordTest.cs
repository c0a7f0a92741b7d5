/// <summary>
/// Prints a BattleRecord to the debug log as a readable replay. ShowRecord walks rounds and then
/// turns in order, keeping its own per-slot life table. That table starts from dragon_list and is
/// updated by forced life values and by type-1 status changes. All other status changes go to
/// ShowStatusChange for a one-line description.
/// </summary>
public class BattleRecordTest {
    public BattleRecordTest(){
    }

	static public void ShowStatusChange( BattleRecord.StatusChange change )
	{
		// change.type indexes this array and change.status the next one, so type must be 0-3 and
		// status 0-2 or the lookup throws.
		string[] type_name = {"buffer","dragon","power","life"};
		string[] change_type_name = {"create","gone","changed"};
		
		Debuger.Log(type_name[change.type] + " " + change_type_name[change.status] + " , target is " + change.target + ",args is " + change.args );	
	}
	
	static public void ShowRecord( BattleRecord record )
	{
		string[] winner_type = {
			"offenser","defenser"	
		};
		
		Debuger.Log( "This battle is last for " + record.round_list.Count + " rounds");
		// winner must be 0 or 1 to index this array.
		Debuger.Log( "Winner is " + winner_type[record.winner] );
		// Slots index these arrays directly, so every slot must be 0-11.
		int[] life_dict = new int[12];
		int[] origin_life_dict = new int[12];
		 
		foreach( BattleRecord.DragonInfo info in record.dragon_list )
		{
			origin_life_dict[info.slot] = info.life;
			life_dict[info.slot] = info.life;
			Debuger.Log("slot: "+info.slot + " life : "+info.life);
		}
		
		
		string[] attack_type = {"normal attack","magic attack","heal","magic heal","add buff" };
		
		Debuger.Log( "####  Battle Start ##########");
		
		
		foreach( BattleRecord.RoundInfo round_info in record.round_list )
		{
			//this is round start
			Debuger.Log( "############################");
			Debuger.Log( "######Round " + round_info.round + " start##");
			Debuger.Log( "############################");
			
			if( round_info.force_status_list.Count > 0 )
			{
				Debuger.Log( "Force dragon life" );
				foreach( BattleRecord.DragonStatus d_info in round_info.force_status_list)
				{
					// Forced values overwrite the tracked life rather than adjusting it.
					life_dict[d_info.slot] = d_info.life;
					Debuger.Log("slot: "+d_info.slot + " life : "+d_info.life);
				}
			}
			
			//turn 
			int turnCount = 0;
			foreach( BattleRecord.TurnInfo info in round_info.turn_list )
			{
				Debuger.Log( "@@@@Turn " + turnCount + " start@@@");
				Debuger.Log( "attacket: " + info.source + ", " + attack_type[info.type]); 
				
				
				foreach( BattleRecord.StatusChange change in info.after_attack_list )
				{	
					
					if ( change.type != 1 )
					{
						ShowStatusChange( change );
					}
					else
					{
						// args is parsed as a signed delta: life 100 with args "-15" becomes 85;
						// non-numeric args makes int.Parse throw.
						life_dict[change.target] += int.Parse(change.args);
						
						Debuger.Log( "Target " + change.target + "suffers rebound damage, life is change by " + change.args );
					}
						
				}
				turnCount++;
				
			}
			
			Debuger.Log( "Current dragon life " );
			// Shows tracked life in dragon_list order, not the starting info.life.
			foreach( BattleRecord.DragonInfo d_info in record.dragon_list )
			{
				Debuger.Log("slot: "+d_info.slot + " life : "+life_dict[d_info.slot]);
			}
		}
		
		Debuger.Log( "####  Battle END ##########");
		Debuger.Log( "############################");
	}
}
