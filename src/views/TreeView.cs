/*
 * Shows the portfolio's strategies as a tree and keeps it in step with the data. One
 * StrategyTreeView per strategy, rebuilt from the portfolio manager's strategy list, draws the
 * nodes. Data-mediator notifications trigger full or partial redraws between BeginUpdate and
 * EndUpdate. Per-node behaviour such as delete, copy, paste, selection, menus and drag-and-drop
 * goes to the actor that the actor holder picks for each node. Selection is remembered as an index
 * path so it can be restored after model edits, and expand states are saved and restored as a flat
 * list of booleans.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Aga.Controls.Tree;
using DormeMex.commands;
using DormeMex.Controls;
using DormeMex.views.tree;
using PMAdapterInterface;
using PMAdapterInterface.commands;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;
using PortfolioCommon;
using Label=PMAdapterInterface.Label;

namespace DormeMex.views
{
  public class TreeView : BaseView, IDisposable
  {
    readonly TreeViewDragDrop tree;
    /// <summary>
    /// Child indices from the top level down to the last selected node, e.g. [0, 2] for the third
    /// child of the first top-level node.
    /// </summary>
    readonly List<int> prevSelectionCoords = new List<int>();
    readonly List<StrategyTreeView> strategiesViews;
    readonly TreeModel _model;
    /// <summary>
    /// Set last in the constructor, so expand and collapse events raised while building and
    /// restoring the tree do not mark the workspace changed.
    /// </summary>
    readonly bool initialized;
    readonly TreeViewActorHolder actors;
    readonly Timer expandTimer = new Timer();
    readonly TreeViewVsDataMapper mapper = new TreeViewVsDataMapper();

    public TreeViewVsDataMapper Mapper { get { return mapper; } }

    /// <summary>
    /// Actor chosen for the node being dragged; set when a drag starts and used by the later drag
    /// events.
    /// </summary>
    TreeViewActorBase dragDropActor;

    TreeNodeAdv prevDragNode;

    /// <summary>
    /// Becomes true when the expand timer fires while a drag hovers over a collapsed node.
    /// </summary>
    bool wasExpandInterval;

    public TreeView(MainForm _mainForm, IPortfolioManager _portfolioManager, TreeViewDragDrop _treeView) : base(_mainForm,_portfolioManager)
    {
      tree = _treeView;
      tree._TreeView = this;
      strategiesViews = new List<StrategyTreeView>();
      _model = new TreeModel();
      tree.Model = _model;
      RefreshStrategiesViews();
      FillStrategiesViews();
      tree.KeyDown += tree_KeyDown;
      // Expanding and collapsing change the saved workspace, so they report it once construction
      // has finished.
      tree.Expanded += delegate { if (initialized) mainForm.WspChanged(); };
      tree.Collapsed += delegate { if (initialized) mainForm.WspChanged(); } ;
      mainForm.TreeWindow.NodeTextBox.PortfolioManager = _portfolioManager;
      mainForm.TreeWindow.NodeTextBox.EditorShowing += NodeTextBox_EditorShowing;
      tree.SelectionChanged += OnSelectionChangeUIForSubscribe;
      tree.NodeMouseDoubleClick += tree_NodeMouseDoubleClick;

      tree.DragOver += tree_DragOver;
      tree.DragDrop += tree_DragDrop;
      tree.ItemDrag += tree_ItemDrag;
      tree.QueryContinueDrag += tree_QueryContinueDrag;

      actors = new TreeViewActorHolder(_mainForm);
      tree.Actors = actors;

      enviroment.DataMediator.Subscribe(ChangesCategory.StrategyGridContentChanged, GridContentChangeHandler);
      enviroment.DataMediator.Subscribe(ChangesCategory.TreeSelectionChanged, OnSelectionChangeHandlerForSubscribe);
      enviroment.DataMediator.Subscribe(ChangesCategory.StrategiesCollectionChanged, StrategiesCollectionChangeHandler);
      enviroment.DataMediator.Subscribe(ChangesCategory.SignalsCollectionChanged, SignalsCollectionChangeHandler);
      enviroment.DataMediator.Subscribe(ChangesCategory.NewEvaluationNeeded, ProbablySignalsInputsChanged);

      // Hover time in milliseconds before a collapsed node under a drag is expanded.
      expandTimer.Interval = 1300;
      expandTimer.Tick += expandTimer_Tick;
      AdditioanalInitCommands();
      // Restores saved expand states after the nodes are drawn; initialized is still false here,
      // so these expansions do not signal a workspace change.
      Deserialize(mainForm.Wsp.TreeNodesStates);
      initialized = true;
    }

    void tree_KeyDown(object sender, KeyEventArgs e)
    {
      var node = tree.SelectedNode;
      if (node == null)
        return;
      // Copy and paste hotkeys are handled only while the tree has focus, and run only if their
      // command is enabled.
      if (tree.Focused)
      {
        if (e.KeyData == (Keys.C | Keys.Control))
        {
          var cmd = (CopyByHotkeyCommand)mainController.Commands.GetCommand(UICommandID.CopyByHotkey);
          if (cmd.Enabled)
            cmd.Do();
          return;
        }
        if (e.KeyData == (Keys.V | Keys.Control))
        {
          var cmd = (PasteByHotkeyCommand)mainController.Commands.GetCommand(UICommandID.PasteByHotkey);
          if (cmd.Enabled)
            cmd.Do();
          return;
        }
      }
      // The node tag is cast to PortfolioNode; nodes with no tag are ignored.
      var mn = (PortfolioNode)node.Tag;
      if (mn == null) return;
      // Delete assumes that the item deleted is displayed in editor,
      // so it must be committed
      CommitSelectionChange();
      if (e.KeyCode == Keys.Delete)
      {
        actors.GetActorForNode(mn).OnDeleteKey();
      }
    }

    void NodeTextBox_EditorShowing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // In-place renaming is allowed only on strategy nodes; the editor is cancelled for every
      // other node type.
      if (((PortfolioNode)tree.CurrentNode.Tag).ModelNodeType != PortfolioNode.ModelType.Strategy)
        e.Cancel = true;
    }


    public void Dispose()
    {
      enviroment.DataMediator.UnSubscribe(ChangesCategory.StrategyGridContentChanged, GridContentChangeHandler);
      enviroment.DataMediator.UnSubscribe(ChangesCategory.TreeSelectionChanged, OnSelectionChangeHandlerForSubscribe);
      enviroment.DataMediator.UnSubscribe(ChangesCategory.StrategiesCollectionChanged, StrategiesCollectionChangeHandler);
      enviroment.DataMediator.UnSubscribe(ChangesCategory.SignalsCollectionChanged, SignalsCollectionChangeHandler);
      enviroment.DataMediator.UnSubscribe(ChangesCategory.NewEvaluationNeeded, ProbablySignalsInputsChanged);
    }

    /// <summary>
    /// Gives the hotkey commands a reference to this view and the rename command the tree's text
    /// editor, so they can act on the tree.
    /// </summary>
    void AdditioanalInitCommands()
    {
      ((CopyByHotkeyCommand)mainController.Commands.GetCommand(UICommandID.CopyByHotkey)).TreeView = this;
      ((PasteByHotkeyCommand)mainController.Commands.GetCommand(UICommandID.PasteByHotkey)).TreeView = this;
      ((BeginRenameStrategyCommand)mainController.Commands.GetCommand(UICommandID.BeginRenameStrategy)).Editor = mainForm.TreeWindow.NodeTextBox;
    }
    void tree_DragDrop(object sender, DragEventArgs e)
    {
      EndDragDrop();
    }
    void tree_ItemDrag(object sender, ItemDragEventArgs e)
    {
      TreeNodeAdv[] draggingNodes = (TreeNodeAdv[])e.Item;
      // Only the first dragged node decides which actor handles the whole drag.
      Node nd=(Node)draggingNodes[0].Tag;
      dragDropActor = actors.GetActorForNode(nd);
      dragDropActor.TryBeginDragDrop(nd);
      // The actor is prepared before the drag of the selected nodes starts.
      tree.DoDragDropSelectedNodes(DragDropEffects.Move);
    }
    void tree_DragOver(object sender, DragEventArgs e)
    {

      TreeNodeAdv nodeUnderMouse = tree.DropPosition.Node;

      // Drags carrying other data, or drags over empty space, keep whatever effect they had.
      if (!e.Data.GetDataPresent(typeof(TreeNodeAdv[])) || nodeUnderMouse == null)
        return;

      if (dragDropActor == null)
      {
        e.Effect = DragDropEffects.None;
        return;
      }
      // The move is allowed only when the actor finds a drop direction other than None for the
      // position over the target node.
      e.Effect = dragDropActor.CalcDropDirection(tree.DropPosition.Position, dragDropActor.GetDirection(nodeUnderMouse)) == DropDirection.None
        ? DragDropEffects.None
        : DragDropEffects.Move;
    }
    void tree_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
    {
      // The actor can cancel a running drag by becoming disabled.
      if (!dragDropActor.Enabled)
      {
        e.Action = DragAction.Cancel;
        return;
      }

      TreeNodeAdv nodeUnderMouse = tree.DropPosition.Node;

      if (nodeUnderMouse == null)
        return;

      if (!nodeUnderMouse.IsExpanded)
      {
        // Moving onto a different collapsed node restarts the hover timer, but only if the dragged
        // node may become its child. E.g. hovering 1.3 s over such a node lets the tick set the
        // flag, and the next query expands it.
        if (prevDragNode != nodeUnderMouse)
        {
          expandTimer.Stop();
          wasExpandInterval = false;
          if (dragDropActor.CanBeChildOf((PortfolioNode)nodeUnderMouse.Tag))
            expandTimer.Start();
        }

        if (wasExpandInterval)
          nodeUnderMouse.Expand();
      }

      // Recorded on every call, including over expanded nodes, so a node counts as newly hovered
      // only after the mouse has left it.
      this.prevDragNode = nodeUnderMouse;
    }
    void expandTimer_Tick(object sender, EventArgs e)
    {
      wasExpandInterval = true;
    }

    void EndDragDrop()
    {
      // The actor performs the drop at the current drop position; the timer and flag are then
      // reset for the next drag.
      dragDropActor.EndDragDrop(tree.DropPosition.Node, tree.DropPosition.Position);
      expandTimer.Stop();
      wasExpandInterval = false;
    }

    protected override void OnSelectionChangeUI(object sender, EventArgs e)
    {
      // Any pending edit is committed before the new selection is processed.
      CommitSelectionChangeImpl();
      TreeNodeAdv selected = tree.SelectedNode;
      //Here we write down the selection for further use
      //after model manipulations where nodes are not valid
      if (selected != null)
      {
        prevSelectionCoords.Clear();
        // The root has index -1, so the walk stops there; the indices come out deepest first and
        // are then reversed.
        for (; selected.Index != -1; selected = selected.Parent)
          prevSelectionCoords.Add(selected.Index);
        prevSelectionCoords.Reverse();
      }
      else
      {
        TreeNodeAdv current = tree.Root;
        bool found = false;
        // Example: with saved path [0, 2] and the first top-level node now holding two children,
        // index 2 is out of range and that top-level node is selected.
        foreach (int ind in prevSelectionCoords)
        {
          // If the path breaks, select the deepest node reached, or the last top-level node when
          // it breaks already at the top (none when no top-level node is left).
          if (current.Children.Count <= ind)
          {
            //Try to return selection to parent if last could not be found
            if (current.Index != -1)
              tree.SelectedNode = current;
            else if (current.Children.Count != 0)
              //Or just to the last node

              tree.SelectedNode = current.Children[current.Children.Count - 1];
            found = true;
            break;//forced exit
          }
          else
          {
            current = current.Children[ind];
          }
        }
        // The whole path still exists, so the node at the same position is reselected; an empty
        // path selects nothing.
        if (!found && prevSelectionCoords.Count != 0)
          tree.SelectedNode = current;
      }
    }

    void SignalsCollectionChangeHandler(object data)
    {
      tree.BeginUpdate();
      try
      {
        var sci = (SignalChangeInfo)data;
        // Views are rebuilt so their indices match the current strategy list before drawing.
        RefreshStrategiesViews();
        var grid_info = new GridRangeOwned(sci.First.StrategyID,GridRange.Start);
        // Only the strategy of the first changed signal is redrawn, with GridRange.Start.
        strategiesViews[sci.First.StrategyID].Draw(grid_info);
      }
      finally
      {
        tree.EndUpdate();
      }
    }

    void ProbablySignalsInputsChanged(object data)
    {
      tree.BeginUpdate();
      try
      {
        // Every strategy is redrawn; the views are not rebuilt here, so strategiesViews must
        // already hold an entry for each strategy.
        for (int i = 0; i < portfolioManager.Strategies.Count; i++)
        {
          strategiesViews[i].Draw(new GridRangeOwned(i, GridRange.Start));
        }
      }
      finally
      {
        tree.EndUpdate();
      }
    }

    void StrategiesCollectionChangeHandler(object data)
    {
      tree.BeginUpdate();
      RefreshStrategiesViews();
      try
      {
        if (data == null)//1st call form constructor
        {
          // Null data rebuilds everything: the model is cleared and every strategy is drawn in
          // full.
          RefreshStrategiesViews();
          FillStrategiesViews();
          return;
        }

        var sci = (StrategyChangeInfo)data;
        switch (sci.ChangeType)
        {
          case ChangeType.Insert:
            // Insert asks the view at the new index to add its nodes, then draws its full range.
            strategiesViews[sci.First].OnInsert(sci.First);
            strategiesViews[sci.First].Draw(new GridRangeOwned(sci.First, GridRange.Full));
            break;
          case ChangeType.Remove:
            // Removal relies on top-level model node i belonging to strategy i.
            _model.Nodes.RemoveAt(sci.First);
            break;
          case ChangeType.Replace:
            // Replace removes the node at First, then inserts and fully draws the strategy at
            // Second.
            _model.Nodes.RemoveAt(sci.First);
            strategiesViews[sci.Second].OnInsert(sci.Second);
            strategiesViews[sci.Second].Draw(new GridRangeOwned(sci.Second, GridRange.Full));
            break;
        }
      }
      finally
      {
        tree.EndUpdate();
      }
    }

    protected override void OnSelectionChangeHandler(object data)
    {
      var env = mainForm.Environment;
      // Environment selection changes are passed on to the actors.
      actors.OnEnvironmentSelectionChange(data);
    }

    void GridContentChangeHandler(object data)
    {
      tree.BeginUpdate();
      try
      {
        var changedRange = ((GridRangeOwnedChanging) data).First;
        RefreshStrategiesViews();
        // Only the changed range of the strategy with the range's ID is redrawn.
        strategiesViews[changedRange.ID].Draw(changedRange);
      }
      finally
      {
        tree.EndUpdate();
      }
    }

    void tree_NodeMouseDoubleClick(object sender, TreeNodeAdvMouseEventArgs e)
    {
      // Double-click runs the default command of the node's actor.
      GetActorForNode(e.Node).ExecuteDefaultCmd(tree, e.Node);
    }

    internal void OnNodeMouseClick(object sender, TreeNodeAdvMouseEventArgs e)
    {
      // Click must be treated as noted ready for edit,
      // it indicates that editing of an item in node must be stopped (committed) if any
      // and this commit must precede node selection
      CommitSelectionChange();
      // we need to activate selection in the treeview before a menu displayed
      if (e.Button != System.Windows.Forms.MouseButtons.Right) return;
      // Only right clicks open the actor's context menu, placed at the click's X and Y.
      GetActorForNode(e.Node).ShowMenu(tree, new System.Drawing.Point(e.X, e.Y), e.Node);
    }

    TreeViewActorBase GetActorForNode(TreeNodeAdv _node)
    {
      // A null tree node passes a null model node to the actor holder.
      return actors.GetActorForNode((_node!=null)?(Node)_node.Tag:null);
    }
    public void NodeCopy()
    {
      // Copy acts only when the tree has focus and a node is selected; paste below follows the
      // same rule.
      if (!tree.Focused)
        return;
      var selected = tree.SelectedNode;
      if (selected == null)
        return;
      GetActorForNode(selected).TryCopy();
    }

    public void NodePaste()
    {
      if (!tree.Focused)
        return;
      var selected = tree.SelectedNode;
      if (selected == null)
        return;
      GetActorForNode(selected).TryPaste();
    }

    public void RefreshStrategiesViews()
    {
      // Views are recreated so that strategiesViews[i] wraps Strategies[i]; the model nodes are
      // left untouched.
      strategiesViews.Clear();
      for (int i = 0; i < portfolioManager.Strategies.Count; i++ )
        strategiesViews.Add(new StrategyTreeView(portfolioManager.Strategies[i],tree, mapper));
    }

    public void FillStrategiesViews()
    {
      // Clears every node, then draws each strategy in full in list order.
      _model.Nodes.Clear();
      for (int i = 0; i < strategiesViews.Count; i++)
        strategiesViews[i].Draw(new GridRangeOwned(i, GridRange.Full));
    }


    protected override void CommitSelectionChangeImpl()
    {
      // No selection or an untagged node leaves nothing to commit; otherwise the node's actor
      // performs the selection.
      var node = (PortfolioNode)tree.SelectedNode?.Tag;
      if (node == null)
        return;
      actors.GetActorForNode(node).Select();
    }
   
    #region Tree's Expand state serialization

    /// <summary>
    /// Records, depth first, one flag for each node that has children; leaves get no entry.
    /// Example: top-level A with a leaf child, leaf B, and C with child D that has children give
    /// [A, C, D].
    /// </summary>
    void SaveNodeTreeExpandState(TreeNodeAdv _node, ref List<bool> states)
    {
      var nodes = _node.Children;
      foreach (var nd in nodes)
      {
        if (nd.Children.Count != 0)
        {
          states.Add(nd.IsExpanded);
          SaveNodeTreeExpandState(nd, ref states);
        }
      }
    }

    public List<bool> SaveExpandStates()
    {
      List<bool> states = new List<bool>();
      SaveNodeTreeExpandState(tree.Root, ref states);
      return states;
    }

    public void LoadExpandStates(List<bool> _states)
    {
      int n_state = 0;
      LoadNodeTreeExpandState(tree.Root, ref _states, ref n_state);
    }

    void LoadNodeTreeExpandState(TreeNodeAdv _node, ref List<bool> states, ref int _n)
    {
      var nodes = _node.Children;
      foreach (var nd in nodes)
      {
        if (nd.Children.Count != 0)
        {
          // States are consumed in the same depth-first order they were saved in; a shorter list
          // leaves the remaining nodes as they are.
          if (_n >= states.Count) return;
          if (states[_n])
          {
            nd.Expand();
          }
          _n++;
          LoadNodeTreeExpandState(nd, ref states, ref _n);
        }
      } 
    }

    /// <summary>
    /// Limits deserialization to bool and List&lt;bool&gt;; any other type in the stream raises
    /// SerializationException.
    /// </summary>
    sealed class ExpandStatesBinder : System.Runtime.Serialization.SerializationBinder
    {
      public override Type BindToType(string assemblyName, string typeName)
      {
        if (typeName == "System.Boolean")
          return typeof(bool);
        if (typeName != null && typeName.StartsWith("System.Collections.Generic.List`1[[System.Boolean,", StringComparison.Ordinal))
          return typeof(List<bool>);
        throw new System.Runtime.Serialization.SerializationException("Unexpected type in tree expand states: " + typeName);
      }
    }

    internal void Deserialize(byte[] _b)
    {
      // With no stored states, every node keeps the expand state it was drawn with.
      if (_b == null) return;
      System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
      formatter.Binder = new ExpandStatesBinder();
      var fs = new System.IO.MemoryStream(_b);
      var states = (List<bool>)formatter.Deserialize(fs);
      LoadExpandStates(states);
    }

    internal byte[] Serialize()
    {
      List<bool> states =  SaveExpandStates();
      System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
      var fs = new System.IO.MemoryStream();
      formatter.Serialize(fs, states);
      // GetBuffer returns the stream's internal array, which may hold unused trailing bytes after
      // the serialized list.
      return fs.GetBuffer();
    }

    #endregion
  }
}
