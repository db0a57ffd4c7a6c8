/*
 * Keeps an intrusive doubly linked list of TPNode objects. Each node holds its own
 * NodePrev/NodeNext links, a single NodeMaster owner reference and a NodeCallBack. Every insertion
 * path checks NodeMaster to reject nodes this list already owns, then stamps NodeMaster with this
 * list and installs the static _cb_RemoveNode as the callback. That callback casts its arguments
 * back and calls RemoveNode on the owning list. RemoveNode reverses the linking, lowers Total and
 * only then notifies Catcher. Sorted insertion appends at the tail and lets ResortNode slide the
 * node into place by Comparer, relinking through _innerRemoveNode so ownership and count stay
 * untouched.
 */
using System;

//------------------------------------------------------------------------
/*! @ingroup   Core 
 * @brief   リンクリストクラス
 */
public class TPLinkList
{
    /// @name 公開クラス
    //@{
    public object OwnerData;            //!< リスト所持者
    /// <summary>
    /// For an empty list both ends are null; otherwise the head's NodePrev and the tail's NodeNext
    /// are null.
    /// </summary>
    public TPNode NodeFirst;	/*!< 登録されてる最初のノード */ 
    public TPNode NodeLast;	/*!< 登録されてる最後のノード */ 
    /// <summary>
    /// Invoked by RemoveNode only after the node is fully unlinked and disowned. ResortNode,
    /// DeleteAll's direct loop and the finalizer do not call it themselves.
    /// </summary>
    public NODEREMOVE Catcher;	//!< ノード削除時に呼び出されるコールバック関数
    // ソート用
    public NODECOMPARE Comparer;
    /// <summary>
    /// Number of linked nodes, read through GetTotal. ResortNode moves nodes without changing it.
    /// </summary>
    private int Total;
    //@}

    /// @name 作成用
    //@{
    /*!	@brief	コンストラクタ
; 	@return	なし
     */
    public TPLinkList()
    {
        // Comparer is not assigned here, so it keeps its default of null until set.
        Total = 0;
        NodeFirst = null;
        NodeLast = null;
        OwnerData = null;
        Catcher = null;
    }
    //@}

    /// @name 操作関連
    //@{
    //------------------------------------------------------------------------
    /*!	@brief	後ろに追加
	@param	NodeA	基準ノード
	@param	Node	新規ノード
     */
    //------------------------------------------------------------------------
    public void AddNode(TPNode NodeA, TPNode Node)
    {
        // Node must not already belong to this list, and the anchor NodeA must; otherwise nothing
        // changes.
        if (Node == null || NodeA == null)
            return;
        if (Node.NodeMaster == this)
            return;
        if (NodeA.NodeMaster != this)
            return;

        Node.NodeMaster = this;
        Node.NodeCallBack = _cb_RemoveNode;
        Node.NodeNext = NodeA.NodeNext;
        NodeA.NodeNext = Node;
        Node.NodePrev = NodeA;

        // If NodeA was the tail, Node becomes the new tail; otherwise the old successor's back
        // link has to be pointed at Node.
        if (NodeLast == NodeA)
            NodeLast = Node;
        else
            Node.NodeNext.NodePrev = Node;

        ++Total;
    }

    //------------------------------------------------------------------------
    /*!	@brief	ノードを先頭に追加
	@param	Node	ノード
     */
    //------------------------------------------------------------------------
    public void AddNodeFirst(TPNode Node)
    {
        // A second add of an owned node is ignored, so a node is never linked twice into one list.
        if (Node.NodeMaster == this)
            return;

        Node.NodeMaster = this;
        Node.NodeCallBack = _cb_RemoveNode;

        if (NodeFirst == null)
        {
            NodeFirst = NodeLast = Node;
            // Links are reset because an incoming node may still carry pointers from earlier use.
            Node.NodeNext = Node.NodePrev = null;
        }
        else
        {
            Node.NodeNext = NodeFirst;
            NodeFirst.NodePrev = Node;
            Node.NodePrev = null;
            NodeFirst = Node;
        }
        ++Total;
    }

    //------------------------------------------------------------------------
    /*!	@brief	ノードを最後に追加
	@param	Node	ノード
     */
    //------------------------------------------------------------------------
    public void AddNode(TPNode Node)
    {
        if (Node == null)
            return;
        if (Node.NodeMaster == this)
            return;

        Node.NodeMaster = this;
        Node.NodeCallBack = _cb_RemoveNode;

        if (NodeFirst == null)
        {
            NodeFirst = NodeLast = Node;
            Node.NodeNext = Node.NodePrev = null;
        }
        else
        {
            NodeLast.NodeNext = Node;
            Node.NodePrev = NodeLast;
            Node.NodeNext = null;
            NodeLast = Node;
        }
        ++Total;
    }

    //------------------------------------------------------------------------
    /*!	@brief	比較対象のノードの間にソートして追加
	@param	Node	新規ノード
     */
    //------------------------------------------------------------------------
    public void AddNodeSort(TPNode Node)
    {
        if (Node == null)
            return;

        // Re-adding a member does not duplicate it; instead it re-sorts the node, for example
        // after its key changed.
        if (Node.NodeMaster == this)
        {
            if (Comparer != null)
                ResortNode(Node);
            return;
        }

        Node.NodeMaster = this;
        Node.NodeCallBack = _cb_RemoveNode;

        if (NodeFirst == null)
        {
            NodeFirst = NodeLast = Node;
            Node.NodeNext = Node.NodePrev = null;
        }
        else
        {
            NodeLast.NodeNext = Node;
            Node.NodePrev = NodeLast;
            Node.NodeNext = null;
            NodeLast = Node;
            // Example with keys 1,3,5 and a new 2: the list first becomes 1,3,5,2, then ResortNode
            // moves 2 back before 3, giving 1,2,3,5.
            if (Comparer != null)
                ResortNode(Node);
        }
        ++Total;
    }

    /// <summary>
    /// Moves one node to its ordered place, assuming the rest of the list is already sorted: first
    /// backward, and only if that does not move it, forward.
    /// </summary>
    public void ResortNode(TPNode Node)
    {
        if (Node == null || Comparer == null)
            return;
        if (Node.NodeMaster != this)
            return;

        // Walks toward the head while predecessors compare greater than Node; P ends as the
        // earliest such node.
        TPNode N = Node.NodePrev;
        TPNode P = null;
        while (N != null)
        {
            // Stops at a predecessor that is equal or smaller, so Node never passes nodes with
            // equal keys and stays after them.
            if (Comparer(N, Node) <= 0)
                break;
            P = N;
            N = N.NodePrev;
        }
        // Node is relinked directly before P and becomes the head if P was the head. Total and
        // NodeMaster are unchanged because _innerRemoveNode touches only links.
        if (P != null)
        {
            _innerRemoveNode(Node);
            Node.NodePrev = P.NodePrev;
            if (Node.NodePrev == null)
                NodeFirst = Node;
            else
                Node.NodePrev.NodeNext = Node;
            Node.NodeNext = P;
            P.NodePrev = Node;
            return;
        }

        N = Node.NodeNext;
        // Mirrors the backward scan: P ends as the last successor comparing smaller than Node.
        while (N != null)
        {
            if (Comparer(N, Node) >= 0)
                break;
            P = N;
            N = N.NodeNext;
        }
        // Node is relinked directly after P, becoming the tail if P was the tail.
        if (P != null)
        {
            _innerRemoveNode(Node);
            Node.NodeNext = P.NodeNext;
            if (Node.NodeNext == null)
                NodeLast = Node;
            else
                Node.NodeNext.NodePrev = Node;
            Node.NodePrev = P;
            P.NodeNext = Node;
        }
    }

    //------------------------------------------------------------------------
    /*!	@brief	リストを連結
	@param	CList	後ろに連結するリスト
     */
    //------------------------------------------------------------------------
    public void AddList(TPLinkList CList)
    {
        // Appending a list to itself is refused, since the splice would link the list into a
        // cycle.
        if (CList == this || CList == null)
            return;
        if (CList.NodeFirst != null)
        {
            if (NodeFirst != null)
                NodeLast.NodeNext = CList.NodeFirst;
            else
                NodeFirst = CList.NodeFirst;

            // If this list was empty, NodeLast is still null here, so the spliced head correctly
            // gets no predecessor.
            CList.NodeFirst.NodePrev = NodeLast;
            NodeLast = CList.NodeLast;

            Total += CList.Total;
            // CList.NodeFirst serves as the walking cursor, so every moved node is re-owned and
            // the cursor ends at null.
            while (CList.NodeFirst != null)
            {
                CList.NodeFirst.NodeMaster = this;
                CList.NodeFirst.NodeCallBack = _cb_RemoveNode;
                CList.NodeFirst = CList.NodeFirst.NodeNext;
            }

        }
        // The source is emptied even when it had no nodes, leaving it a valid empty list.
        CList.NodeFirst = CList.NodeLast = null;
        CList.Total = 0;
    }

    //------------------------------------------------------------------------
    /*!	@brief	リストを連結
	@param	Node	連結基準のノード
	@param	CList	後ろに連結するリスト
     */
    //------------------------------------------------------------------------
    public void AddList(TPLinkList CList, TPNode Node)
    {
        if (Node == null || CList == null)
            return;
        if (CList.NodeFirst != null)
        {
            // CList's tail is joined to Node's old successor before Node is linked to CList's
            // head. Node becomes the predecessor of the whole spliced block.
            CList.NodeLast.NodeNext = Node.NodeNext;
            if (NodeLast == Node)
                NodeLast = CList.NodeLast;
            else
                Node.NodeNext.NodePrev = CList.NodeLast;
            Node.NodeNext = CList.NodeFirst;
            CList.NodeFirst.NodePrev = Node;

            Total += CList.Total;
            // Counts down CList.Total instead of walking to null, because CList's tail now links
            // on into this list's nodes after Node.
            while (CList.Total != 0)
            {
                CList.NodeFirst.NodeMaster = this;
                CList.NodeFirst.NodeCallBack = _cb_RemoveNode;
                CList.NodeFirst = CList.NodeFirst.NodeNext;
                --CList.Total;
            }
        }
        CList.NodeFirst = CList.NodeLast = null;
        CList.Total = 0;
    }

    //------------------------------------------------------------------------
    /*!	@brief	ノードを削除
	@param	Node	削除ノード
     */
    //------------------------------------------------------------------------
    public void RemoveNode(TPNode Node)
    {
        if (Node == null)
            return;

        if (Node.NodeMaster == this)
        {
            if (Node.NodePrev != null)
                Node.NodePrev.NodeNext = Node.NodeNext;
            else
                NodeFirst = Node.NodeNext;

            if (Node.NodeNext != null)
                Node.NodeNext.NodePrev = Node.NodePrev;
            else
                NodeLast = Node.NodePrev;

            // Clearing NodeMaster lets the node be added to any list afterwards, including this
            // one again.
            Node.NodePrev = Node.NodeNext = null;
            Node.NodeMaster = null;
            Node.NodeCallBack = null;
            --Total;
            // Catcher sees the node already detached, with Total already lowered.
            if (Catcher != null)
                Catcher(this, Node);
        }
        else
        {
            // A node this list does not own is passed to its own Leave instead of being unlinked
            // here.
            Node.Leave();
        }
    }

    //------------------------------------------------------------------------
    /*!	@brief	IDからノードを探す(値比較)
	@param	id	ID
     */
    //------------------------------------------------------------------------
    public TPNode SearchNodeByVal(System.Object id)
    {
        for (TPNode P = NodeFirst; P != null; P = P.NodeNext)
        {
            // Returns the first match from the head. Object.Equals treats two nulls as equal, so a
            // null id matches the first node whose NodeId is null.
            if (System.Object.Equals(id, P.NodeId))
                return P;
        }
        return null;
    }

    //------------------------------------------------------------------------
    /*!	@brief	IDからノードを探す(参照比較)
	@param	id	ID
     */
    //------------------------------------------------------------------------
    public TPNode SearchNodeByRef(System.Object id)
    {
        for (TPNode P = NodeFirst; P != null; P = P.NodeNext)
        {
            // Identity comparison: a boxed value matches only if it is the very same boxed
            // instance stored as NodeId.
            if (Object.ReferenceEquals(id, P.NodeId))
                return P;
        }
        return null;

    }

    //------------------------------------------------------------------------
    /*!	@brief	全ノードを削除する
     */
    //------------------------------------------------------------------------
    public void DeleteAll()
    {
        // The loop only ends if each Leave call detaches the current head from this list.
        while (NodeFirst != null)
        {
            NodeFirst.Leave();
        }
    }

    //------------------------------------------------------------------------
    /*!	@brief	ノードを移動させる
	@param	NewList	新しいリスト
	@param	Node	対象のノード
     */
    //------------------------------------------------------------------------
    public void MoveNode(TPLinkList NewList, TPNode Node)
    {
        if (Node == null || NewList == null)
            return;

        // Catcher fires during the removal, and the node is then appended at NewList's tail.
        RemoveNode(Node);
        NewList.AddNode(Node);
    }

    //------------------------------------------------------------------------
    /*!	@brief	ノードを移動させる
	@param	NewList	新しいリスト
	@param	NodeA	基準ノード
	@param	Node	対象のノード
     */
    //------------------------------------------------------------------------
    public void MoveNode(TPLinkList NewList, TPNode NodeA, TPNode Node)
    {
        if (Node == null || NodeA == null || NewList == null)
            return;

        RemoveNode(Node);
        // If NodeA does not belong to NewList, AddNode ignores the call and Node is left detached
        // after the removal.
        NewList.AddNode(NodeA, Node);
    }

    public int GetTotal()
    {
        return Total;
    }
    //@}

    /// @name 消滅関連
    //@{
    //------------------------------------------------------------------------
    /*!	@brief	デストラクタ
     */
    //------------------------------------------------------------------------
    ~TPLinkList()
    {
        // Strips links and ownership from each node so none keeps a callback into this list. It
        // neither calls Catcher nor adjusts Total.
        while (NodeFirst != null)
        {
            TPNode node = NodeFirst;
            NodeFirst = node.NodeNext;
            node.NodeCallBack = null;
            node.NodeMaster = null;
            node.NodePrev = node.NodeNext = null;
        }
    }
    //@}

    /// @name 内部関数
    //@{
    private void _innerRemoveNode(TPNode Node)
    {
        // Unlinks while leaving Total, NodeMaster and NodeCallBack intact, which lets ResortNode
        // move a node within this list.
        if (Node.NodePrev != null)
            Node.NodePrev.NodeNext = Node.NodeNext;
        else
            NodeFirst = Node.NodeNext;

        if (Node.NodeNext != null)
            Node.NodeNext.NodePrev = Node.NodePrev;
        else
            NodeLast = Node.NodePrev;

        Node.NodePrev = Node.NodeNext = null;
    }

    //------------------------------------------------------------------------
    private static void _cb_RemoveNode(System.Object node, System.Object nodeMaster)
    {
        ((TPLinkList)nodeMaster).RemoveNode((TPNode)node);
    }
    //@}
}
