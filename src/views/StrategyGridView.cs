/*
 * Renders one portfolio strategy's symbol table into a shared SourceGrid. ViewRange places the
 * strategy in the grid: its header row is at ViewRange.First - 1, and data row r lands on view row
 * ViewRange.First + r. Draw rewrites a band of data rows, plus the header when the band starts at
 * row 0, replaces rows whose span is wrong, and highlights each cell from its symbol attributes.
 * HighlightGridRange walks the same row mapping but lets a caller paint the cells. Each instance
 * builds its header look once, and the header row height is measured once and shared by all
 * instances.
 */
using System;
using System.Drawing;
using System.Text;

using DormeMex.controllers;
using DormeMex.Properties;

using PMAdapterInterface;
using PMAdapterInterface.portfolio;

using PowerLanguage;

using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Editors;
using SourceGrid.Cells.Views;
using SourceGrid.Cells.Virtual;

using DevAge.Drawing;
using DevAge.Drawing.VisualElements;

using Cell = SourceGrid.Cells.Cell;

namespace DormeMex.views
{
    enum CellType
    {
        Header
    }

    internal class StrategyGridView
    {
        //Представление данных (в портфеле)
        IPortfolioStrategy strategyData;
        private readonly Grid grid;

        private readonly GridView gridView;
        private readonly SelectSymbolTextButton selectSymbolTextButton;
        private readonly HeaderController headerController;
        /// <summary>
        /// Static, so the first header measured sets the height of every strategy header in the
        /// process; zero means it has not been measured yet.
        /// </summary>
        private static int strategyHeaderHeight;

        private SourceGrid.Cells.Views.Cell headerView;

        /// <summary>
        /// HighlightGridRange calls this with the view row first and the column second.
        /// </summary>
        public delegate void CellHeighlighter(int c, int r, SymbolAttributes symbolAttribute);

        public StrategyGridView(IPortfolioStrategy _strategyData,
                                GridView _gridView,
                                SelectSymbolTextButton _selectSymbolTextButton, 
                                HeaderController _headerController)
        {
            StrategyData = _strategyData;
            grid = _gridView.Grid;

            gridView = _gridView;

            selectSymbolTextButton = _selectSymbolTextButton;
            ViewRange = new Pair<int>();

            headerController = _headerController;

            // Must come after the grid is assigned, because the header font is derived from
            // grid.Font.
            InitHeaderCellView();
        }

        public Pair<int> ViewRange { get; set; }

        public IPortfolioStrategy StrategyData
        {
            get { return strategyData; }
            set 
            { 
                strategyData = value;
            }
        }

        public void DrawName()
        {
            // The header row is the one just above the first data view row.
            UpdateStrategyName(ViewRange.First - 1);
        }

        /// <summary>
        /// Shows the strategy's readable name with the strategy image in column 0 of the given row.
        /// It also sets a tooltip that lists each signal's readable name on its own line; with no
        /// signal collection the tooltip is empty.
        /// </summary>
        private void UpdateStrategyName(int row)
        {
            string name = strategyData.ReadeableName();

            PortfolioCommon._SourceGridExt_.SetImageAndText(grid[row, 0], PortfolioCommon.Properties.ResourceImagesManager.strategy, name, headerView.Font);
            
            grid[row, 0].Value = name;

            StringBuilder sb = new StringBuilder();

            if(StrategyData.Signals != null)
            {
                foreach(ISignal signal in StrategyData.Signals)
                {
                    sb.AppendLine(signal.ReadeableName());
                }
            }

            grid[row, 0].ToolTipText = sb.ToString();
        }

        /// <summary>
        /// _range is in data rows; a semi-open range runs to the last data row, otherwise To.Row is
        /// included. Example: ViewRange.First = 10 and rows 2..3 give viewRow 9 + 2 = 11, then the
        /// loop's pre-increment puts data row 2 on view row 12 and row 3 on view row 13.
        /// </summary>
        public void Draw(GridRange _range)
        {
            ISymbolsGrid dataGrid = StrategyData.Grid;

            int rowsCount = dataGrid.RowCount;

            // An empty strategy draws nothing, not even its header.
            if(rowsCount == 0)
            {
                return;
            }

            int viewRow = ViewRange.First - 1;

            GridRC dataRC;

            int dataColumnsCount = dataGrid.ColumnCount;

            int dataRowMaxIndex = _range.IsSemiOpen ? rowsCount : _range.To.Row + 1;

            if(_range.From.Row == 0)
            {
                DrawHeaderRow(viewRow);
            }

            dataRC = new GridRC();
            
            viewRow += _range.From.Row;
            
            for(dataRC.Row = _range.From.Row; dataRC.Row < dataRowMaxIndex; dataRC.Row++)
            {
                viewRow++;

                // Makes sure the view row exists and is not a full-width header row before single
                // cells are written into it.
                ReplaceRow(viewRow, 1);

                for(dataRC.Column = 0; dataRC.Column < dataColumnsCount; dataRC.Column++)
                {
                    string symbol = dataGrid.Strings[dataRC];

                    // Every cell is recreated with the symbol text and the symbol editor, then
                    // highlighted from its stored attributes.
                    grid[viewRow, dataRC.Column] = new Cell(symbol, selectSymbolTextButton);

                    gridView.HighlightCell(viewRow, 
                                           dataRC.Column, 
                                           dataGrid.Attributes[dataRC]);
                }
            }
        }

        /// <summary>
        /// Scans every cell in row order and returns true at the first one whose attributes are
        /// valid and flagged with an incompatible data range; an empty grid gives false.
        /// </summary>
        public bool HasDataRangeIncompatibleCell()
        {
            ISymbolsGrid dataGridView = StrategyData.Grid;

            int rowsCount = dataGridView.RowCount;

            if(rowsCount == 0)
            {
                return false;
            }

            int dataColumnsCount = dataGridView.ColumnCount;

            GridRC dataRC;

            dataRC = new GridRC();

            for(dataRC.Row = 0; dataRC.Row < rowsCount; dataRC.Row++)
            {
                for(dataRC.Column = 0; dataRC.Column < dataColumnsCount; dataRC.Column++)
                {
                	if(dataGridView.Attributes[dataRC].IncompatibleDataRange && dataGridView.Attributes[dataRC].Valid)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same data-to-view row mapping as Draw, but always treats To.Row as included and
        /// passes attributes with all three flags true instead of the stored ones.
        /// </summary>
        public void HighlightGridRange(GridRange _range, CellHeighlighter _h)
        {
            int viewRow = ViewRange.First - 1;

            GridRC dataRC = new GridRC();

            int dataColumnsCount = strategyData.Grid.ColumnCount;

            int dataRowMaxIndex = _range.To.Row + 1;

            viewRow += _range.From.Row;
            
            for(dataRC.Row = _range.From.Row; dataRC.Row < dataRowMaxIndex; dataRC.Row++)
            {
                viewRow++;

                for(dataRC.Column = 0; dataRC.Column < dataColumnsCount; dataRC.Column++)
                {
                    SymbolAttributes symbAttr = new SymbolAttributes(true, true, true);

                    _h(viewRow, dataRC.Column, symbAttr);
                }
            }
        }

        /// <summary>
        /// Keeps an existing row when its first cell is empty or already spans neededColumnsSpan.
        /// Otherwise the row is removed and a blank one is inserted at the same index, so a data
        /// row can replace a header row and the reverse. Rows at or beyond the current count are
        /// inserted.
        /// </summary>
        private void ReplaceRow(int row, int neededColumnsSpan)
        {
            if(row < grid.Rows.Count)
            {
                if((grid[row, 0] == null) || (grid[row, 0].ColumnSpan == neededColumnsSpan))
                {
                	return;
                }
                
                grid.Rows.Remove(row);
                grid.Rows.Insert(row, false);
            }
            else
            {
                grid.Rows.Insert(row, false);
            }
        }

        private void DrawHeaderRow(int row)
        {
            ReplaceRow(row, GridView.ColumnsCount);

            // The header cell spans all GridView columns, is tagged CellType.Header and gets the
            // header controller; UpdateStrategyName then replaces its text with the readable name
            // and the strategy image.
            SourceGrid.Cells.ColumnHeader header = new SourceGrid.Cells.ColumnHeader(StrategyData.Name);
            header.View = headerView;
            header.AutomaticSortEnabled = false;
            header.Tag = CellType.Header;
            
            grid[row, 0] = header;
            
            grid[row, 0].ColumnSpan = GridView.ColumnsCount;
            (grid[row, 0]).Controller.AddController(headerController);
            
            UpdateStrategyName(row);

            // Only the first header is auto-sized; later headers copy the cached height.
            if(strategyHeaderHeight == 0)
            {
                grid.Rows.AutoSizeRow(row);
                
                strategyHeaderHeight = grid.Rows[row].Height; 
            }

            grid.Rows[row].Height = strategyHeaderHeight;
        }

        /// <summary>
        /// Builds the header look: a dark control-coloured border, a solid control background,
        /// black text, and centred image and text.
        /// </summary>
        private void InitHeaderCellView()
        {
            //Border
            RectangleBorder border = new RectangleBorder(new BorderLine(Color.FromKnownColor(KnownColor.ControlDarkDark)),
                                                         new BorderLine(Color.FromKnownColor(KnownColor.ControlDarkDark)));
            
            DevAge.Drawing.VisualElements.ColumnHeader background = new DevAge.Drawing.VisualElements.ColumnHeader 
            { 
                Border = border,
                BackColor = Color.FromKnownColor(KnownColor.Control),
                BackgroundColorStyle = BackgroundColorStyle.Solid 
            };

            headerView = new SourceGrid.Cells.Views.Cell();
            headerView.Font = new Font(grid.Font, FontStyle.Regular);
            headerView.Background = background;
            headerView.ForeColor = Color.Black;
            headerView.ImageAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
            headerView.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Clips range to the strategy's view rows, ViewRange.First to ViewRange.Second, over
        /// columns 0 to 10; the header row above First is not included.
        /// </summary>
        public Range Intersect(Range range)
        {
            Range result = new Range(ViewRange.First, 0, ViewRange.Second, 10);

            return result.Intersect(range);
        }
    }
}
