/*
 * NOTE THAT:
 * this command just handles the socket associated activities.
 * So do not put anything unrelated here. 
 * EX: settings
 */

using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

/// <summary>
/// Reacts to socket state changes; the body is a two-element array of the old and new connection
/// state.
/// </summary>
public class SocketObserveCommand : SimpleCommand
{
	
	public SocketObserveCommand() : base()
	{
	}
	
	public override void Execute( INotification notification )
	{
		bool[] connectionState = (bool[])notification.Body; // [bool,bool] = [oldValue, newValue]
		
		// Only a false-to-true change counts as a reconnect; true-to-true and false-to-false do
		// nothing.
		if(!connectionState[0] && connectionState[1]) // if it is reconnect!
		{
			if(SceneSwitch.IsInAva())
			{
				ApplicationFacade.Instance.SendNotification("ava_reconnect_cmd");
			}
			else
			{
				if(!SceneSwitch.IsInWorldBoss())
				{
					// Boss info is only refetched once the known activity has ended, and the
					// callback passes no dialog flag.
					if(WorldBossProxy.Instance.WorldBossActivityVo.endTimeStamp <= ApplicationVO.CurrentServerTime)
					{
						WorldBossProxy.Instance.RequireBaseInfo(false,
						(vo)=>{
							ApplicationFacade.Instance.SendNotification("world_boss_statechanged", WorldBossProxy.Instance.WorldBossActivityVo.state);
						}); // we do not want any dialog to open
					}
				}
				
				ApplicationVO.socketReconnectTimes ++;
				
				// After more than 10 reconnects the field boss and message refresh stop.
				if(ApplicationVO.socketReconnectTimes > 10)
				{
					return;
				}
				
				FieldBossProxy.Instance.GetAllFieldBossInfo(false, false);
				MessageProxy msgSystem = MessageProxy.GetInstance();
				if(msgSystem != null) msgSystem.DownloadMessages(true);
			}
		}
		else if(connectionState[0] && !connectionState[1])
		{
			if(SceneSwitch.IsInAva())
			{
				GATABI.SetEvent("ava_socket_disconnect");
			}
		}
	}
}
