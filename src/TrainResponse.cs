/*
 * Response to a train request: the job plus updated resources, city and player.
 */
using System.Collections.Generic;

public class TrainResponse : BaseVO
{
  public TrainResponse.TrainResult result;

  public class TrainResult
  {
    public JobVO job;
    public Dictionary<string, string> resources;
    public CityDetail city;
    public PlayerVO player;
  }
}
