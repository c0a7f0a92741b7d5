/*
 * Mass message details: item names mapped to their integer amounts.
 */
using System.Collections.Generic;

public class MassDetails : IMessageDetails
{
  public Dictionary<string, int> items;
}
