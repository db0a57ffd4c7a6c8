/// <summary>
/// Callback signatures over nodes; NODECOMPARE returns an int for two nodes.
/// </summary>
public delegate void NODECALLBACK(object node, object nodeMaster);
public delegate void NODEREMOVE(TPLinkList list, TPNode node);
public delegate int NODECOMPARE(TPNode a, TPNode b);
