using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;

namespace M4
{
    partial class frmMain
    {
        /// <summary>
        /// Creates the menu bar, the toolbars, the status bar and the document area, and wires the
        /// commands to their handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.darkChartIcons = new ImageList(this.components);
            this.m_ImgList3 = new ImageList(this.components);
            this.tmrClearAlerts = new Timer(this.components);
            this.BackgroundWorker1 = new BackgroundWorker();
            this.m_CmdBarsManager = new NCommandBarsManager(this.components);
            this.m_MenuBar = new NMenuBar();
            this.mnuFile = new NCommand();
            this.mnuView = new NCommand();
            this.mnuData = new NCommand();
            this.mnuOrder = new NCommand();
            this.mnuChart = new NCommand();
            this.mnuTools = new NCommand();
            this.mnuHelp = new NCommand();
            this.mnuFileLoadWorkspace = new NCommand();
            this.mnuFileImportExcel = new NCommand();
            this.mnuFileSymbol = new NCommand();
            this.mnuFileExit = new NCommand();
            this.mnuAppStyle = new NCommand();
            this.mnuStartPage = new NCommand();
            this.mnuViewForex = new NCommand();
            this.mnuViewIndex = new NCommand();
            this.mnuAppOffice2007 = new NCommand();
            this.mnuAppOfficeSilver = new NCommand();
            this.mnuVista = new NCommand();
            this.mnuCustomTheme = new NCommand();
            this.mnuAppStandard = new NCommand();
            this.mnuCreateChart = new NCommand();
            this.mnuAlert = new NCommand();
            this.mnuBackTest = new NCommand();
            this.mnuScanner = new NCommand();
            this.mnuBuyorder = new NCommand();
            this.mnuTradebook = new NCommand();
            this.mnuOrderbook = new NCommand();
            this.mnuZoomIn = new NCommand();
            this.mnuZoomOut = new NCommand();
            this.mnuScrollLeft = new NCommand();
            this.mnuScrollRight = new NCommand();
            this.mnuApplyTemplate = new NCommand();
            this.mnuText = new NCommand();
            this.mnuBuySymbol = new NCommand();
            this.mnuSellSymbol = new NCommand();
            this.mnuExitSymbol = new NCommand();
            this.mnuTrendLine = new NCommand();
            this.mnuEllipse = new NCommand();
            this.mnuSpeedLines = new NCommand();
            this.mnuGannFan = new NCommand();
            this.mnuFibonacciArcs = new NCommand();
            this.mnuFibonacciRetracements = new NCommand();
            this.mnuFibonacciFan = new NCommand();
            this.mnuFibonacciTimeZones = new NCommand();
            this.mnuTironeLevels = new NCommand();
            this.mnuQuadrantLines = new NCommand();
            this.mnuRaffRegression = new NCommand();
            this.mnuErrorChannels = new NCommand();
            this.mnuRectangle = new NCommand();
            this.mnuContents = new NCommand();
            this.mnuAbout = new NCommand();
            this.mnuChatbot = new NCommand();
            this.nDockingToolbar1 = new NDockingToolbar();
            this.nCommand1 = new NCommand();
            this.cboPriceStyles = new NComboBoxCommand();
            this.nCommand2 = new NCommand();
            this.cboIndicators = new NComboBoxCommand();
            this.nDockingToolbar2 = new NDockingToolbar();
            this.nDockingToolbar4 = new NDockingToolbar();
            this.cmdZoomIn = new NCommand();
            this.cmdZoomOut = new NCommand();
            this.cmdScrollLeft = new NCommand();
            this.cmdScrollRight = new NCommand();
            this.cmdTemplate = new NCommand();
            this.cmdDelete = new NCommand();
            this.mnuFileSaveWorkspace = new NCommand();
            this.mnuFreehand = new NCommand();
            this.mnuColors = new NCommand();
            this.mnuForeColor = new NCommand();
            this.mnuBackColor = new NCommand();
            this.mnuGridColor = new NCommand();
            this.mnuGradientTop = new NCommand();
            this.mnuGradientBottom = new NCommand();
            this.mnuAI = new NCommand();
            this.mnuApplyExpertAdvisor = new NCommand();
            this.mnuManageExpertAdvisors = new NCommand();
            this.mnuCreateExpertAdvisor = new NCommand();
            this.nRichTextLabel1 = new NRichTextLabel();
            this.m_DockManager = new NDockManager(this.components);
            this.mnuScriptHelp = new NCommand();
            this.mnuConsensusReport = new NCommand();
            this.nMarketStatusCb = new NComboBox();
            this.nExchangeCb = new NComboBox();
            this.mnuNN = new NCommand();
            this.mnuGeneticAlgorithm = new NCommand();
            this.mnuPatternRecognition = new NCommand();
            this.mnuTwitter = new NCommand();
            this.mnuPopoutChart = new NCommand();
            this.mnuNewsReader = new NCommand();
            this.nCommand3 = new NCommand();
            this.nCommand4 = new NCommand();
            this.nCommand5 = new NCommand();
            this.nCommand6 = new NCommand();
            this.nCommand7 = new NCommand();
            this.nCommand8 = new NCommand();
            this.nStatusBar1 = new NStatusBar();
            this.nStatusBarPanel1 = new NStatusBarPanel();
            this.nStatusBarPanel2 = new NStatusBarPanel();
            this.nStatusBarPanel3 = new NStatusBarPanel();
            this.nStatusBarPanel4 = new NStatusBarPanel();
            this.nStatusBarPanel5 = new NStatusBarPanel();
            this.mnuViewIndices = new NCommand();
            this.mnuViewQuickOrder = new NCommand();
            this.mnuOutWindow = new NCommand();
            this.mnuMWGridLines = new NCommand();
            this.mnuFileChangePassword = new NCommand();
            this.mnuWebLinks = new NCommand();
            this.submnuSEBI = new NCommand();
            this.submnuBSE = new NCommand();
            this.submnuNSE = new NCommand();
            this.submnuOptionCalculator = new NCommand();
            this.mnuShortcuts = new NCommand();
            this.frmMainUpdateTimetimer = new Timer(this.components);
            this.mnuVelviviaRegDetails = new NCommand();
            this.mnuSellOrder = new NCommand();
            this.mnuCoverOrder = new NCommand();
            this.mnuCoverOrderBuy = new NCommand();
            this.mnuCoverOrderSell = new NCommand();
            this.mnuAfterMarketOrder = new NCommand();
            this.mnuAfterMarketOrderBuy = new NCommand();
            this.mnuAfterMarketOrderSell = new NCommand();
            this.mnuUserSettings = new NCommand();
            this.blueImageList = new ImageList(this.components);
            this.silverImageList = new ImageList(this.components);
            this.defaultImageList = new ImageList(this.components);
            this.velviviaThemeImageList = new ImageList(this.components);
            this.blueImageList1 = new ImageList(this.components);
            this.silverImageList1 = new ImageList(this.components);
            this.defaultImageList1 = new ImageList(this.components);
            this.velviviaThemeImageList1 = new ImageList(this.components);
            this.mnuExcel = new NCommand();
            this.cmdImportExcel = new NCommand();
            this.cmdNewChart = new NCommand();
            this.cmdAlert = new NCommand();
            this.cmdLoadWorkspace = new NCommand();
            this.cmdSaveWorkspace = new NCommand();
            this.cmdHelp = new NCommand();
            this.nDockingToolbar3 = new NDockingToolbar();
            this.nDockingToolbar5 = new NDockingToolbar();
            this.mnuPosition = new NCommand();
            this.mnuFund = new NCommand();
            this.mnuRmsHoldings = new NCommand();
            this.mnuAccounts = new NCommand();
            this.mnuT1Holdings = new NCommand();
            this.mnuPayIn = new NCommand();
            this.mnuBO = new NCommand();
            this.mnuPayOut = new NCommand();
            this.submnuMCX = new NCommand();
            this.submnuFMC = new NCommand();
            this.submnuCorporateActions = new NCommand();
            this.submnuMasterLink = new NCommand();
            this.mnuRemoveAllDrawing = new NCommand();
            this.mnuSave = new NCommand();
            this.mnuFileSaveChart = new NCommand();
            this.mnuFileSaveImage = new NCommand();
            this.mnuFileSaveTemplate = new NCommand();
            this.mnuPopoutWindow = new NCommand();
            this.mnuFileLoadChart = new NCommand();
            this.mnuFilePrint = new NCommand();
            this.mnuCrossHair = new NCommand();
            this.cmdOrdrBook = new NCommand();
            this.cmdTrdBook = new NCommand();
            this.cmdAdminPosition = new NCommand();
            this.cmdCashPosition = new NCommand();
            this.cmdHoldings = new NCommand();
            this.cmdTrendLine = new NCommand();
            this.cmdEllipse = new NCommand();
            this.cmdSpeedLines = new NCommand();
            this.cmdGannFan = new NCommand();
            this.cmdFibonacciArcs = new NCommand();
            this.cmdFibRetracements = new NCommand();
            this.cmdFibFan = new NCommand();
            this.cmdFibTimeZones = new NCommand();
            this.cmdTironeLevels = new NCommand();
            this.cmdQuadLines = new NCommand();
            this.cmdRaffRegression = new NCommand();
            this.cmdErrorChannel = new NCommand();
            this.cmdRectangle = new NCommand();
            this.cmdFreeHandDrawing = new NCommand();
            this.mnuGeneratedAlerts = new NCommand();
            this.blueChartIcons = new ImageList(this.components);
            this.silverChartIcons = new ImageList(this.components);
            this.whitChartIcons = new ImageList(this.components);
            this.mnuFilePiLock = new NCommand();
            this.mnuTradeQA = new NCommand();
            this.mnuCheckUpdates = new NCommand();
            this.mnuBracketOrder = new NCommand();
            this.mnuBracketOrderBuy = new NCommand();
            this.mnuBracketOrderSell = new NCommand();
            this.mnuFileExport = new NCommand();
            this.mnuPredefinedWorkSpace = new NCommand();
            this.mnuBankNifty = new NCommand();
            this.mnuNifty50 = new NCommand();
            this.mnuNiftyNext50 = new NCommand();
            this.mnuNiftyMidCap50 = new NCommand();
            this.mnuNiftyEnergy = new NCommand();
            this.mnuNiftyAuto = new NCommand();
            this.mnuNiftyIT = new NCommand();
            this.mnuNiftyfmcg = new NCommand();
            this.mnuNiftyInfra = new NCommand();
            this.mnuNiftyPharma = new NCommand();
            this.mnuNiftyRealty = new NCommand();
            this.mnuNiftyMetal = new NCommand();
            this.mnuNiftyCommodities = new NCommand();
            this.mnuNiftyConsumption = new NCommand();
            this.mnuNiftyMedia = new NCommand();
            this.mnuNiftyMNC = new NCommand();
            this.mnuNiftyPSE = new NCommand();
            this.mnuNiftyPSUBank = new NCommand();
            this.mnuNiftyServSector = new NCommand();
            this.mnuBSEAuto = new NCommand();
            this.mnuBSEFMC = new NCommand();
            this.mnuBSEIT = new NCommand();
            this.mnuBSEMetal = new NCommand();
            this.mnuBSERealty = new NCommand();
            this.mnuBSEOnG = new NCommand();
            this.mnuBSEPower = new NCommand();
            this.mnuNSE = new NCommand();
            this.mnuBSE = new NCommand();
            this.cmdSearchScripFixed = new NCommand();
            this.cmdMTFCFixed = new NCommand();
            this.cmdStudyFixed = new NCommand();
            this.cmdChartTypeFixed = new NCommand();
            this.cmdHorzLineFixed = new NCommand();
            this.cmdVertLineFixed = new NCommand();
            this.cmdBuySymbolFixed = new NCommand();
            this.cmdSellSymbolFixed = new NCommand();
            this.cmdExitSymbolFixed = new NCommand();
            this.cmdTextFixed = new NCommand();
            this.cboIntervalFrameFixed = new ComboBox();
            this.cboTechnicalAnalysisFixed = new ComboBox();
            this.cboPriceStyleChartFixed = new ComboBox();
            this.cboDaysChartFixed = new ComboBox();
            this.cmdDayFixed = new NCommand();
            this.n0DFixed = new NCommand();
            this.n1DFixed = new NCommand();
            this.n2DFixed = new NCommand();
            this.n5DFixed = new NCommand();
            this.n10DFixed = new NCommand();
            this.n15DFixed = new NCommand();
            this.n30DFixed = new NCommand();
            this.n45DFixed = new NCommand();
            this.n60DFixed = new NCommand();
            this.mnumktwatch = new NCommand();
            this.mnuScreeners = new NCommand();
            this.mnuBasicAlerts = new NCommand();
            this.mnuAlertManager = new NCommand();
            this.mnuExcelTrading = new NCommand();
            this.SuspendLayout();
            //
            // m_MenuBar
            //
            this.m_MenuBar.Commands.AddRange(new NCommand[] { this.mnuFile, this.mnuView, this.mnuData, this.mnuOrder, this.mnuChart, this.mnuTools, this.mnuHelp });
            //
            // mnuFile
            //
            this.mnuFile.Commands.AddRange(new NCommand[] { this.mnuFileLoadWorkspace, this.mnuFileSaveWorkspace, this.mnuPredefinedWorkSpace, this.mnuFileLoadChart, this.mnuSave, this.mnuFilePrint, this.mnuFileExport, this.mnuFileImportExcel, this.mnuExcelTrading, this.mnuFileSymbol, this.mnuFileChangePassword, this.mnuFilePiLock, this.mnuUserSettings, this.mnuFileExit });
            //
            // mnuPredefinedWorkSpace
            //
            this.mnuPredefinedWorkSpace.Commands.AddRange(new NCommand[] { this.mnuNSE, this.mnuBSE });
            //
            // mnuNSE
            //
            this.mnuNSE.Commands.AddRange(new NCommand[] { this.mnuNifty50, this.mnuBankNifty, this.mnuNiftyNext50, this.mnuNiftyMidCap50, this.mnuNiftyEnergy, this.mnuNiftyAuto, this.mnuNiftyIT, this.mnuNiftyfmcg, this.mnuNiftyInfra, this.mnuNiftyPharma, this.mnuNiftyRealty, this.mnuNiftyMetal, this.mnuNiftyCommodities, this.mnuNiftyConsumption, this.mnuNiftyMedia, this.mnuNiftyMNC, this.mnuNiftyPSE, this.mnuNiftyPSUBank, this.mnuNiftyServSector });
            //
            // mnuBSE
            //
            this.mnuBSE.Commands.AddRange(new NCommand[] { this.mnuBSEAuto, this.mnuBSEFMC, this.mnuBSEIT, this.mnuBSEMetal, this.mnuBSERealty, this.mnuBSEOnG, this.mnuBSEPower });
            //
            // mnuSave
            //
            this.mnuSave.Commands.AddRange(new NCommand[] { this.mnuFileSaveChart, this.mnuFileSaveImage, this.mnuFileSaveTemplate });
            //
            // mnuView
            //
            this.mnuView.Commands.AddRange(new NCommand[] { this.mnuStartPage, this.mnumktwatch, this.mnuViewIndices, this.mnuViewQuickOrder, this.mnuOutWindow, this.mnuMWGridLines, this.mnuViewForex, this.mnuViewIndex, this.mnuAppStyle, this.mnuPopoutWindow, this.mnuPopoutChart, this.mnuNewsReader, this.mnuTwitter });
            //
            // mnuAppStyle
            //
            this.mnuAppStyle.Commands.AddRange(new NCommand[] { this.mnuAppOffice2007, this.mnuAppOfficeSilver, this.mnuVista, this.mnuCustomTheme, this.mnuAppStandard });
            //
            // mnuData
            //
            this.mnuData.Commands.AddRange(new NCommand[] { this.mnuOrderbook, this.mnuTradebook, this.mnuPosition, this.mnuFund, this.mnuBO, this.mnuAlert, this.mnuBasicAlerts, this.mnuAlertManager, this.mnuGeneratedAlerts, this.mnuBackTest, this.mnuScanner, this.mnuScreeners });
            //
            // mnuPosition
            //
            this.mnuPosition.Commands.AddRange(new NCommand[] { this.mnuRmsHoldings, this.mnuT1Holdings });
            //
            // mnuFund
            //
            this.mnuFund.Commands.AddRange(new NCommand[] { this.mnuAccounts, this.mnuPayIn, this.mnuPayOut });
            //
            // mnuOrder
            //
            this.mnuOrder.Commands.AddRange(new NCommand[] { this.mnuBuyorder, this.mnuSellOrder, this.mnuCoverOrder, this.mnuBracketOrder, this.mnuAfterMarketOrder });
            //
            // mnuCoverOrder
            //
            this.mnuCoverOrder.Commands.AddRange(new NCommand[] { this.mnuCoverOrderBuy, this.mnuCoverOrderSell });
            //
            // mnuBracketOrder
            //
            this.mnuBracketOrder.Commands.AddRange(new NCommand[] { this.mnuBracketOrderBuy, this.mnuBracketOrderSell });
            //
            // mnuAfterMarketOrder
            //
            this.mnuAfterMarketOrder.Commands.AddRange(new NCommand[] { this.mnuAfterMarketOrderBuy, this.mnuAfterMarketOrderSell });
            //
            // mnuChart
            //
            this.mnuChart.Commands.AddRange(new NCommand[] { this.mnuCreateChart, this.mnuZoomIn, this.mnuZoomOut, this.mnuScrollLeft, this.mnuScrollRight, this.mnuApplyTemplate, this.mnuCrossHair, this.mnuText, this.mnuBuySymbol, this.mnuSellSymbol, this.mnuExitSymbol, this.mnuTrendLine, this.mnuEllipse, this.mnuSpeedLines, this.mnuGannFan, this.mnuFibonacciArcs, this.mnuFibonacciRetracements, this.mnuFibonacciFan, this.mnuFibonacciTimeZones, this.mnuTironeLevels, this.mnuQuadrantLines, this.mnuRaffRegression, this.mnuErrorChannels, this.mnuRectangle, this.mnuFreehand, this.mnuRemoveAllDrawing, this.mnuColors, this.mnuPatternRecognition, this.mnuExcel });
            //
            // mnuColors
            //
            this.mnuColors.Commands.AddRange(new NCommand[] { this.mnuForeColor, this.mnuBackColor, this.mnuGridColor, this.mnuGradientTop, this.mnuGradientBottom });
            //
            // mnuTools
            //
            this.mnuTools.Commands.AddRange(new NCommand[] { this.mnuAI, this.mnuApplyExpertAdvisor, this.mnuManageExpertAdvisors, this.mnuCreateExpertAdvisor, this.mnuConsensusReport, this.mnuScriptHelp });
            //
            // mnuAI
            //
            this.mnuAI.Commands.AddRange(new NCommand[] { this.mnuNN, this.mnuGeneticAlgorithm });
            //
            // mnuHelp
            //
            this.mnuHelp.Commands.AddRange(new NCommand[] { this.mnuContents, this.mnuShortcuts, this.mnuWebLinks, this.mnuTradeQA, this.mnuChatbot, this.mnuCheckUpdates, this.mnuVelviviaRegDetails, this.mnuAbout });
            //
            // mnuWebLinks
            //
            this.mnuWebLinks.Commands.AddRange(new NCommand[] { this.submnuSEBI, this.submnuNSE, this.submnuBSE, this.submnuMCX, this.submnuFMC, this.submnuCorporateActions, this.submnuMasterLink, this.submnuOptionCalculator });
            //
            // cmdDayFixed
            //
            this.cmdDayFixed.Commands.AddRange(new NCommand[] { this.n0DFixed, this.n1DFixed, this.n2DFixed, this.n5DFixed, this.n10DFixed, this.n15DFixed, this.n30DFixed, this.n45DFixed, this.n60DFixed });
            //
            // commands
            //
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Properties.Text = "&File";
            this.mnuView.Name = "mnuView";
            this.mnuView.Properties.Text = "&View";
            this.mnuData.Name = "mnuData";
            this.mnuData.Properties.Text = "&Data";
            this.mnuOrder.Name = "mnuOrder";
            this.mnuOrder.Properties.Text = "&Order";
            this.mnuChart.Name = "mnuChart";
            this.mnuChart.Properties.Text = "&Chart";
            this.mnuTools.Name = "mnuTools";
            this.mnuTools.Properties.Text = "&Tools";
            this.mnuHelp.Name = "mnuHelp";
            this.mnuHelp.Properties.Text = "&Help";
            this.mnuFileLoadWorkspace.Name = "mnuFileLoadWorkspace";
            this.mnuFileLoadWorkspace.Properties.Text = "&Load Workspace...";
            this.mnuFileLoadWorkspace.Click += new CommandEventHandler(this.cmdLoadWorkspace_Click);
            this.mnuFileImportExcel.Name = "mnuFileImportExcel";
            this.mnuFileImportExcel.Properties.Text = "Import from Excel";
            this.mnuFileSymbol.Name = "mnuFileSymbol";
            this.mnuFileSymbol.Properties.Text = "Find &Symbol...";
            this.mnuFileSymbol.Click += new CommandEventHandler(this.mnuFileSymbol_Click);
            this.mnuFileExit.Name = "mnuFileExit";
            this.mnuFileExit.Properties.Text = "E&xit";
            this.mnuFileExit.Click += new CommandEventHandler(this.mnuFileExit_Click);
            this.mnuAppStyle.Name = "mnuAppStyle";
            this.mnuAppStyle.Properties.Text = "Application Style";
            this.mnuStartPage.Name = "mnuStartPage";
            this.mnuStartPage.Properties.Text = "Start Page";
            this.mnuViewForex.Name = "mnuViewForex";
            this.mnuViewForex.Properties.Text = "Forex";
            this.mnuViewIndex.Name = "mnuViewIndex";
            this.mnuViewIndex.Properties.Text = "Index";
            this.mnuAppOffice2007.Name = "mnuAppOffice2007";
            this.mnuAppOffice2007.Properties.Text = "Office 2007 Blue";
            this.mnuAppOffice2007.Click += new CommandEventHandler(this.mnuAppOffice2007_Click);
            this.mnuAppOfficeSilver.Name = "mnuAppOfficeSilver";
            this.mnuAppOfficeSilver.Properties.Text = "Office 2007 Silver";
            this.mnuAppOfficeSilver.Click += new CommandEventHandler(this.mnuAppOfficeSilver_Click);
            this.mnuVista.Name = "mnuVista";
            this.mnuVista.Properties.Text = "Windows Vista";
            this.mnuVista.Click += new CommandEventHandler(this.mnuVista_Click);
            this.mnuCustomTheme.Name = "mnuCustomTheme";
            this.mnuCustomTheme.Properties.Text = "Dark";
            this.mnuCustomTheme.Click += new CommandEventHandler(this.mnuCustomTheme_Click);
            this.mnuAppStandard.Name = "mnuAppStandard";
            this.mnuAppStandard.Properties.Text = "Windows Default";
            this.mnuAppStandard.Click += new CommandEventHandler(this.mnuAppStandard_Click);
            this.mnuCreateChart.Name = "mnuCreateChart";
            this.mnuCreateChart.Properties.Text = "New Chart";
            this.mnuCreateChart.Click += new CommandEventHandler(this.mnuCreateChart_Click);
            this.mnuAlert.Name = "mnuAlert";
            this.mnuAlert.Properties.Text = "New Alert";
            this.mnuAlert.Click += new CommandEventHandler(this.mnuAlert_Click);
            this.mnuBackTest.Name = "mnuBackTest";
            this.mnuBackTest.Properties.Text = "Back Test";
            this.mnuBackTest.Click += new CommandEventHandler(this.mnuBackTest_Click);
            this.mnuScanner.Name = "mnuScanner";
            this.mnuScanner.Properties.Text = "Scanner";
            this.mnuScanner.Click += new CommandEventHandler(this.mnuScanner_Click);
            this.mnuBuyorder.Name = "mnuBuyorder";
            this.mnuBuyorder.Properties.Text = "Buy Order";
            this.mnuBuyorder.Click += new CommandEventHandler(this.mnuBuyorder_Click);
            this.mnuTradebook.Name = "mnuTradebook";
            this.mnuTradebook.Properties.Text = "Trade Book";
            this.mnuTradebook.Click += new CommandEventHandler(this.mnuTradebook_Click);
            this.mnuOrderbook.Name = "mnuOrderbook";
            this.mnuOrderbook.Properties.Text = "Order Book";
            this.mnuOrderbook.Click += new CommandEventHandler(this.mnuOrderbook_Click);
            this.mnuZoomIn.Name = "mnuZoomIn";
            this.mnuZoomIn.Properties.Text = "Zoom In";
            this.mnuZoomIn.Click += new CommandEventHandler(this.mnuZoomIn_Click);
            this.mnuZoomOut.Name = "mnuZoomOut";
            this.mnuZoomOut.Properties.Text = "Zoom Out";
            this.mnuZoomOut.Click += new CommandEventHandler(this.mnuZoomOut_Click);
            this.mnuScrollLeft.Name = "mnuScrollLeft";
            this.mnuScrollLeft.Properties.Text = "Scroll Left";
            this.mnuScrollLeft.Click += new CommandEventHandler(this.mnuScrollLeft_Click);
            this.mnuScrollRight.Name = "mnuScrollRight";
            this.mnuScrollRight.Properties.Text = "Scroll Right";
            this.mnuScrollRight.Click += new CommandEventHandler(this.mnuScrollRight_Click);
            this.mnuApplyTemplate.Name = "mnuApplyTemplate";
            this.mnuApplyTemplate.Properties.Text = "Apply Template...";
            this.mnuApplyTemplate.Click += new CommandEventHandler(this.mnuApplyTemplate_Click);
            this.mnuText.Name = "mnuText";
            this.mnuText.Properties.Text = "Text";
            this.mnuBuySymbol.Name = "mnuBuySymbol";
            this.mnuBuySymbol.Properties.Text = "Buy Symbol";
            this.mnuSellSymbol.Name = "mnuSellSymbol";
            this.mnuSellSymbol.Properties.Text = "Sell Symbol";
            this.mnuExitSymbol.Name = "mnuExitSymbol";
            this.mnuExitSymbol.Properties.Text = "Exit Symbol";
            this.mnuTrendLine.Name = "mnuTrendLine";
            this.mnuTrendLine.Properties.Text = "Trend Line";
            this.mnuEllipse.Name = "mnuEllipse";
            this.mnuEllipse.Properties.Text = "Ellipse";
            this.mnuSpeedLines.Name = "mnuSpeedLines";
            this.mnuSpeedLines.Properties.Text = "Speed Lines";
            this.mnuGannFan.Name = "mnuGannFan";
            this.mnuGannFan.Properties.Text = "Gann Fan";
            this.mnuFibonacciArcs.Name = "mnuFibonacciArcs";
            this.mnuFibonacciArcs.Properties.Text = "Fibonacci Arcs";
            this.mnuFibonacciRetracements.Name = "mnuFibonacciRetracements";
            this.mnuFibonacciRetracements.Properties.Text = "Fibonacci Retracements";
            this.mnuFibonacciFan.Name = "mnuFibonacciFan";
            this.mnuFibonacciFan.Properties.Text = "Fibonacci Fan";
            this.mnuFibonacciTimeZones.Name = "mnuFibonacciTimeZones";
            this.mnuFibonacciTimeZones.Properties.Text = "Fibonacci Time Zones";
            this.mnuTironeLevels.Name = "mnuTironeLevels";
            this.mnuTironeLevels.Properties.Text = "Tirone Levels";
            this.mnuQuadrantLines.Name = "mnuQuadrantLines";
            this.mnuQuadrantLines.Properties.Text = "Quadrant Lines";
            this.mnuRaffRegression.Name = "mnuRaffRegression";
            this.mnuRaffRegression.Properties.Text = "Raff Regression";
            this.mnuErrorChannels.Name = "mnuErrorChannels";
            this.mnuErrorChannels.Properties.Text = "Error Channels";
            this.mnuRectangle.Name = "mnuRectangle";
            this.mnuRectangle.Properties.Text = "Rectangle";
            this.mnuContents.Name = "mnuContents";
            this.mnuContents.Properties.Text = "&Contents";
            this.mnuContents.Click += new CommandEventHandler(this.mnuContents_Click);
            this.mnuAbout.Name = "mnuAbout";
            this.mnuAbout.Properties.Text = "&About";
            this.mnuAbout.Click += new CommandEventHandler(this.mnuAbout_Click);
            this.mnuChatbot.Name = "mnuChatbot";
            this.mnuChatbot.Properties.Text = "Chat with us";
            this.mnuChatbot.Click += new CommandEventHandler(this.mnuChatbot_Click);
            this.nCommand1.Name = "nCommand1";
            this.nCommand1.Properties.Text = "Price Style";
            this.nCommand2.Name = "nCommand2";
            this.nCommand2.Properties.Text = "Indicators";
            this.cmdZoomIn.Name = "cmdZoomIn";
            this.cmdZoomIn.Properties.Text = "Zoom In";
            this.cmdZoomIn.Click += new CommandEventHandler(this.cmdZoomIn_Click);
            this.cmdZoomOut.Name = "cmdZoomOut";
            this.cmdZoomOut.Properties.Text = "Zoom Out";
            this.cmdZoomOut.Click += new CommandEventHandler(this.cmdZoomOut_Click);
            this.cmdScrollLeft.Name = "cmdScrollLeft";
            this.cmdScrollLeft.Properties.Text = "Scroll Left";
            this.cmdScrollLeft.Click += new CommandEventHandler(this.cmdScrollLeft_Click);
            this.cmdScrollRight.Name = "cmdScrollRight";
            this.cmdScrollRight.Properties.Text = "Scroll Right";
            this.cmdScrollRight.Click += new CommandEventHandler(this.cmdScrollRight_Click);
            this.cmdTemplate.Name = "cmdTemplate";
            this.cmdTemplate.Properties.Text = "Template";
            this.cmdDelete.Name = "cmdDelete";
            this.cmdDelete.Properties.Text = "Delete Drawings";
            this.cmdDelete.Click += new CommandEventHandler(this.cmdDelete_Click);
            this.mnuFileSaveWorkspace.Name = "mnuFileSaveWorkspace";
            this.mnuFileSaveWorkspace.Properties.Text = "&Save Workspace...";
            this.mnuFileSaveWorkspace.Click += new CommandEventHandler(this.mnuFileSaveWorkspace_Click);
            this.mnuFreehand.Name = "mnuFreehand";
            this.mnuFreehand.Properties.Text = "Freehand";
            this.mnuColors.Name = "mnuColors";
            this.mnuColors.Properties.Text = "Colors";
            this.mnuForeColor.Name = "mnuForeColor";
            this.mnuForeColor.Properties.Text = "Fore Color";
            this.mnuBackColor.Name = "mnuBackColor";
            this.mnuBackColor.Properties.Text = "Back Color";
            this.mnuGridColor.Name = "mnuGridColor";
            this.mnuGridColor.Properties.Text = "Grid Color";
            this.mnuGradientTop.Name = "mnuGradientTop";
            this.mnuGradientTop.Properties.Text = "Gradient Top";
            this.mnuGradientBottom.Name = "mnuGradientBottom";
            this.mnuGradientBottom.Properties.Text = "Gradient Bottom";
            this.mnuAI.Name = "mnuAI";
            this.mnuAI.Properties.Text = "Artificial Intelligence";
            this.mnuApplyExpertAdvisor.Name = "mnuApplyExpertAdvisor";
            this.mnuApplyExpertAdvisor.Properties.Text = "Apply Expert Advisor...";
            this.mnuApplyExpertAdvisor.Click += new CommandEventHandler(this.mnuApplyExpertAdvisor_Click);
            this.mnuManageExpertAdvisors.Name = "mnuManageExpertAdvisors";
            this.mnuManageExpertAdvisors.Properties.Text = "Manage Expert Advisors...";
            this.mnuManageExpertAdvisors.Click += new CommandEventHandler(this.mnuManageExpertAdvisors_Click);
            this.mnuCreateExpertAdvisor.Name = "mnuCreateExpertAdvisor";
            this.mnuCreateExpertAdvisor.Properties.Text = "Create Expert Advisor...";
            this.mnuCreateExpertAdvisor.Click += new CommandEventHandler(this.mnuCreateExpertAdvisor_Click);
            this.mnuScriptHelp.Name = "mnuScriptHelp";
            this.mnuScriptHelp.Properties.Text = "Script Help";
            this.mnuConsensusReport.Name = "mnuConsensusReport";
            this.mnuConsensusReport.Properties.Text = "Consensus Report";
            this.mnuConsensusReport.Click += new CommandEventHandler(this.mnuConsensusReport_Click);
            this.mnuNN.Name = "mnuNN";
            this.mnuNN.Properties.Text = "Neural Network";
            this.mnuNN.Click += new CommandEventHandler(this.mnuNN_Click);
            this.mnuGeneticAlgorithm.Name = "mnuGeneticAlgorithm";
            this.mnuGeneticAlgorithm.Properties.Text = "Genetic Algorithm";
            this.mnuGeneticAlgorithm.Click += new CommandEventHandler(this.mnuGeneticAlgorithm_Click);
            this.mnuPatternRecognition.Name = "mnuPatternRecognition";
            this.mnuPatternRecognition.Properties.Text = "Pattern Recognition";
            this.mnuPatternRecognition.Click += new CommandEventHandler(this.mnuPatternRecognition_Click);
            this.mnuTwitter.Name = "mnuTwitter";
            this.mnuTwitter.Properties.Text = "Twitter";
            this.mnuPopoutChart.Name = "mnuPopoutChart";
            this.mnuPopoutChart.Properties.Text = "Pop Out Chart";
            this.mnuPopoutChart.Click += new CommandEventHandler(this.mnuPopoutChart_Click);
            this.mnuNewsReader.Name = "mnuNewsReader";
            this.mnuNewsReader.Properties.Text = "News Reader";
            this.mnuNewsReader.Click += new CommandEventHandler(this.mnuNewsReader_Click);
            this.nCommand3.Name = "nCommand3";
            this.nCommand3.Properties.Text = "n Command3";
            this.nCommand4.Name = "nCommand4";
            this.nCommand4.Properties.Text = "n Command4";
            this.nCommand5.Name = "nCommand5";
            this.nCommand5.Properties.Text = "n Command5";
            this.nCommand6.Name = "nCommand6";
            this.nCommand6.Properties.Text = "n Command6";
            this.nCommand7.Name = "nCommand7";
            this.nCommand7.Properties.Text = "n Command7";
            this.nCommand8.Name = "nCommand8";
            this.nCommand8.Properties.Text = "n Command8";
            this.mnuViewIndices.Name = "mnuViewIndices";
            this.mnuViewIndices.Properties.Text = "Market Indices";
            this.mnuViewIndices.Click += new CommandEventHandler(this.mnuViewIndices_Click);
            this.mnuViewQuickOrder.Name = "mnuViewQuickOrder";
            this.mnuViewQuickOrder.Properties.Text = "Quick Order Panel";
            this.mnuViewQuickOrder.Click += new CommandEventHandler(this.mnuViewQuickOrder_Click);
            this.mnuOutWindow.Name = "mnuOutWindow";
            this.mnuOutWindow.Properties.Text = "Output Window";
            this.mnuMWGridLines.Name = "mnuMWGridLines";
            this.mnuMWGridLines.Properties.Text = "Market Watch Grid Lines";
            this.mnuFileChangePassword.Name = "mnuFileChangePassword";
            this.mnuFileChangePassword.Properties.Text = "Change Password";
            this.mnuFileChangePassword.Click += new CommandEventHandler(this.mnuFileChangePassword_Click);
            this.mnuWebLinks.Name = "mnuWebLinks";
            this.mnuWebLinks.Properties.Text = "Web Links";
            this.submnuSEBI.Name = "submnuSEBI";
            this.submnuSEBI.Properties.Text = "SEBI";
            this.submnuSEBI.Click += new CommandEventHandler(this.submnuSEBI_Click);
            this.submnuBSE.Name = "submnuBSE";
            this.submnuBSE.Properties.Text = "BSE";
            this.submnuBSE.Click += new CommandEventHandler(this.submnuBSE_Click);
            this.submnuNSE.Name = "submnuNSE";
            this.submnuNSE.Properties.Text = "NSE";
            this.submnuNSE.Click += new CommandEventHandler(this.submnuNSE_Click);
            this.submnuOptionCalculator.Name = "submnuOptionCalculator";
            this.submnuOptionCalculator.Properties.Text = "Option Calculator";
            this.submnuOptionCalculator.Click += new CommandEventHandler(this.submnuOptionCalculator_Click);
            this.mnuShortcuts.Name = "mnuShortcuts";
            this.mnuShortcuts.Properties.Text = "Shortcuts";
            this.mnuVelviviaRegDetails.Name = "mnuVelviviaRegDetails";
            this.mnuVelviviaRegDetails.Properties.Text = "Registration details";
            this.mnuSellOrder.Name = "mnuSellOrder";
            this.mnuSellOrder.Properties.Text = "Sell Order";
            this.mnuSellOrder.Click += new CommandEventHandler(this.mnuSellOrder_Click);
            this.mnuCoverOrder.Name = "mnuCoverOrder";
            this.mnuCoverOrder.Properties.Text = "Cover Order";
            this.mnuCoverOrderBuy.Name = "mnuCoverOrderBuy";
            this.mnuCoverOrderBuy.Properties.Text = "Buy";
            this.mnuCoverOrderBuy.Click += new CommandEventHandler(this.mnuCoverOrderBuy_Click);
            this.mnuCoverOrderSell.Name = "mnuCoverOrderSell";
            this.mnuCoverOrderSell.Properties.Text = "Sell";
            this.mnuCoverOrderSell.Click += new CommandEventHandler(this.mnuCoverOrderSell_Click);
            this.mnuAfterMarketOrder.Name = "mnuAfterMarketOrder";
            this.mnuAfterMarketOrder.Properties.Text = "After Market Order";
            this.mnuAfterMarketOrderBuy.Name = "mnuAfterMarketOrderBuy";
            this.mnuAfterMarketOrderBuy.Properties.Text = "Buy";
            this.mnuAfterMarketOrderBuy.Click += new CommandEventHandler(this.mnuAfterMarketOrderBuy_Click);
            this.mnuAfterMarketOrderSell.Name = "mnuAfterMarketOrderSell";
            this.mnuAfterMarketOrderSell.Properties.Text = "Sell";
            this.mnuAfterMarketOrderSell.Click += new CommandEventHandler(this.mnuAfterMarketOrderSell_Click);
            this.mnuUserSettings.Name = "mnuUserSettings";
            this.mnuUserSettings.Properties.Text = "Settings...";
            this.mnuUserSettings.Click += new CommandEventHandler(this.mnuUserSettings_Click);
            this.mnuExcel.Name = "mnuExcel";
            this.mnuExcel.Properties.Text = "Send to Excel";
            this.cmdImportExcel.Name = "cmdImportExcel";
            this.cmdImportExcel.Properties.Text = "Import Excel";
            this.cmdNewChart.Name = "cmdNewChart";
            this.cmdNewChart.Properties.Text = "New Chart";
            this.cmdNewChart.Click += new CommandEventHandler(this.cmdNewChart_Click);
            this.cmdAlert.Name = "cmdAlert";
            this.cmdAlert.Properties.Text = "New Alert";
            this.cmdAlert.Click += new CommandEventHandler(this.cmdAlert_Click);
            this.cmdLoadWorkspace.Name = "cmdLoadWorkspace";
            this.cmdLoadWorkspace.Properties.Text = "Load Workspace";
            this.cmdLoadWorkspace.Click += new CommandEventHandler(this.cmdLoadWorkspace_Click);
            this.cmdSaveWorkspace.Name = "cmdSaveWorkspace";
            this.cmdSaveWorkspace.Properties.Text = "Save Workspace";
            this.cmdSaveWorkspace.Click += new CommandEventHandler(this.cmdSaveWorkspace_Click);
            this.cmdHelp.Name = "cmdHelp";
            this.cmdHelp.Properties.Text = "Help";
            this.cmdHelp.Click += new CommandEventHandler(this.cmdHelp_Click);
            this.mnuPosition.Name = "mnuPosition";
            this.mnuPosition.Properties.Text = "Positions";
            this.mnuFund.Name = "mnuFund";
            this.mnuFund.Properties.Text = "Funds";
            this.mnuRmsHoldings.Name = "mnuRmsHoldings";
            this.mnuRmsHoldings.Properties.Text = "Net Positions";
            this.mnuRmsHoldings.Click += new CommandEventHandler(this.mnuRmsHoldings_Click);
            this.mnuAccounts.Name = "mnuAccounts";
            this.mnuAccounts.Properties.Text = "Fund View";
            this.mnuAccounts.Click += new CommandEventHandler(this.mnuAccounts_Click);
            this.mnuT1Holdings.Name = "mnuT1Holdings";
            this.mnuT1Holdings.Properties.Text = "Holdings";
            this.mnuT1Holdings.Click += new CommandEventHandler(this.mnuT1Holdings_Click);
            this.mnuPayIn.Name = "mnuPayIn";
            this.mnuPayIn.Properties.Text = "Pay In";
            this.mnuPayIn.Click += (s, e) => this.OpenPayin(false);
            this.mnuBO.Name = "mnuBO";
            this.mnuBO.Properties.Text = "Back Office";
            this.mnuBO.Click += (s, e) => this.CallOpenBO();
            this.mnuPayOut.Name = "mnuPayOut";
            this.mnuPayOut.Properties.Text = "Pay Out";
            this.mnuPayOut.Click += (s, e) => this.OpenPayout();
            this.submnuMCX.Name = "submnuMCX";
            this.submnuMCX.Properties.Text = "MCX";
            this.submnuMCX.Click += new CommandEventHandler(this.submnuMCX_Click);
            this.submnuFMC.Name = "submnuFMC";
            this.submnuFMC.Properties.Text = "FMC";
            this.submnuFMC.Click += new CommandEventHandler(this.submnuFMC_Click);
            this.submnuCorporateActions.Name = "submnuCorporateActions";
            this.submnuCorporateActions.Properties.Text = "Corporate Actions";
            this.submnuCorporateActions.Click += new CommandEventHandler(this.submnuCorporateActions_Click);
            this.submnuMasterLink.Name = "submnuMasterLink";
            this.submnuMasterLink.Properties.Text = "Master Link";
            this.submnuMasterLink.Click += new CommandEventHandler(this.submnuMasterLink_Click);
            this.mnuRemoveAllDrawing.Name = "mnuRemoveAllDrawing";
            this.mnuRemoveAllDrawing.Properties.Text = "Remove All Drawings";
            this.mnuSave.Name = "mnuSave";
            this.mnuSave.Properties.Text = "Save";
            this.mnuFileSaveChart.Name = "mnuFileSaveChart";
            this.mnuFileSaveChart.Properties.Text = "Save Chart";
            this.mnuFileSaveChart.Click += new CommandEventHandler(this.mnuFileSaveChart_Click);
            this.mnuFileSaveImage.Name = "mnuFileSaveImage";
            this.mnuFileSaveImage.Properties.Text = "Save Image";
            this.mnuFileSaveImage.Click += new CommandEventHandler(this.mnuFileSaveImage_Click);
            this.mnuFileSaveTemplate.Name = "mnuFileSaveTemplate";
            this.mnuFileSaveTemplate.Properties.Text = "Save Template";
            this.mnuFileSaveTemplate.Click += new CommandEventHandler(this.mnuFileSaveTemplate_Click);
            this.mnuPopoutWindow.Name = "mnuPopoutWindow";
            this.mnuPopoutWindow.Properties.Text = "Pop Out Window";
            this.mnuPopoutWindow.Click += new CommandEventHandler(this.mnuPopoutActiveDoc_Click);
            this.mnuFileLoadChart.Name = "mnuFileLoadChart";
            this.mnuFileLoadChart.Properties.Text = "Load &Chart...";
            this.mnuFileLoadChart.Click += new CommandEventHandler(this.mnuFileLoadChart_Click);
            this.mnuFilePrint.Name = "mnuFilePrint";
            this.mnuFilePrint.Properties.Text = "&Print...";
            this.mnuFilePrint.Click += new CommandEventHandler(this.mnuFilePrint_Click);
            this.mnuCrossHair.Name = "mnuCrossHair";
            this.mnuCrossHair.Properties.Text = "Cross Hair";
            this.cmdOrdrBook.Name = "cmdOrdrBook";
            this.cmdOrdrBook.Properties.Text = "Order Book";
            this.cmdOrdrBook.Click += new CommandEventHandler(this.mnuOrderbook_Click);
            this.cmdTrdBook.Name = "cmdTrdBook";
            this.cmdTrdBook.Properties.Text = "Trade Book";
            this.cmdTrdBook.Click += new CommandEventHandler(this.mnuTradebook_Click);
            this.cmdAdminPosition.Name = "cmdAdminPosition";
            this.cmdAdminPosition.Properties.Text = "Positions";
            this.cmdAdminPosition.Click += new CommandEventHandler(this.mnuRmsHoldings_Click);
            this.cmdCashPosition.Name = "cmdCashPosition";
            this.cmdCashPosition.Properties.Text = "Fund View";
            this.cmdCashPosition.Click += new CommandEventHandler(this.mnuAccounts_Click);
            this.cmdHoldings.Name = "cmdHoldings";
            this.cmdHoldings.Properties.Text = "Holdings";
            this.cmdHoldings.Click += new CommandEventHandler(this.mnuT1Holdings_Click);
            this.cmdTrendLine.Name = "cmdTrendLine";
            this.cmdTrendLine.Properties.Text = "Trend Line";
            this.cmdEllipse.Name = "cmdEllipse";
            this.cmdEllipse.Properties.Text = "Ellipse";
            this.cmdSpeedLines.Name = "cmdSpeedLines";
            this.cmdSpeedLines.Properties.Text = "Speed Lines";
            this.cmdGannFan.Name = "cmdGannFan";
            this.cmdGannFan.Properties.Text = "Gann Fan";
            this.cmdFibonacciArcs.Name = "cmdFibonacciArcs";
            this.cmdFibonacciArcs.Properties.Text = "Fib Arcs";
            this.cmdFibRetracements.Name = "cmdFibRetracements";
            this.cmdFibRetracements.Properties.Text = "Fib Retracements";
            this.cmdFibFan.Name = "cmdFibFan";
            this.cmdFibFan.Properties.Text = "Fib Fan";
            this.cmdFibTimeZones.Name = "cmdFibTimeZones";
            this.cmdFibTimeZones.Properties.Text = "Fib Time Zones";
            this.cmdTironeLevels.Name = "cmdTironeLevels";
            this.cmdTironeLevels.Properties.Text = "Tirone Levels";
            this.cmdQuadLines.Name = "cmdQuadLines";
            this.cmdQuadLines.Properties.Text = "Quadrant Lines";
            this.cmdRaffRegression.Name = "cmdRaffRegression";
            this.cmdRaffRegression.Properties.Text = "Raff Regression";
            this.cmdErrorChannel.Name = "cmdErrorChannel";
            this.cmdErrorChannel.Properties.Text = "Error Channel";
            this.cmdRectangle.Name = "cmdRectangle";
            this.cmdRectangle.Properties.Text = "Rectangle";
            this.cmdFreeHandDrawing.Name = "cmdFreeHandDrawing";
            this.cmdFreeHandDrawing.Properties.Text = "Freehand";
            this.mnuGeneratedAlerts.Name = "mnuGeneratedAlerts";
            this.mnuGeneratedAlerts.Properties.Text = "Generated Alerts";
            this.mnuGeneratedAlerts.Click += new CommandEventHandler(this.mnuGeneratedAlerts_Click);
            this.mnuFilePiLock.Name = "mnuFilePiLock";
            this.mnuFilePiLock.Properties.Text = "Lock";
            this.mnuFilePiLock.Click += (s, e) => this.LockSession();
            this.mnuTradeQA.Name = "mnuTradeQA";
            this.mnuTradeQA.Properties.Text = "Trade Q&&A";
            this.mnuCheckUpdates.Name = "mnuCheckUpdates";
            this.mnuCheckUpdates.Properties.Text = "Check for Updates";
            this.mnuBracketOrder.Name = "mnuBracketOrder";
            this.mnuBracketOrder.Properties.Text = "Bracket Order";
            this.mnuBracketOrderBuy.Name = "mnuBracketOrderBuy";
            this.mnuBracketOrderBuy.Properties.Text = "Buy";
            this.mnuBracketOrderSell.Name = "mnuBracketOrderSell";
            this.mnuBracketOrderSell.Properties.Text = "Sell";
            this.mnuFileExport.Name = "mnuFileExport";
            this.mnuFileExport.Properties.Text = "Export";
            this.mnuPredefinedWorkSpace.Name = "mnuPredefinedWorkSpace";
            this.mnuPredefinedWorkSpace.Properties.Text = "Predefined Workspace";
            this.mnuBankNifty.Name = "mnuBankNifty";
            this.mnuBankNifty.Properties.Text = "NIFTY BANK";
            this.mnuNifty50.Name = "mnuNifty50";
            this.mnuNifty50.Properties.Text = "NIFTY 50";
            this.mnuNiftyNext50.Name = "mnuNiftyNext50";
            this.mnuNiftyNext50.Properties.Text = "NIFTY NEXT 50";
            this.mnuNiftyMidCap50.Name = "mnuNiftyMidCap50";
            this.mnuNiftyMidCap50.Properties.Text = "NIFTY MIDCAP 50";
            this.mnuNiftyEnergy.Name = "mnuNiftyEnergy";
            this.mnuNiftyEnergy.Properties.Text = "NIFTY ENERGY";
            this.mnuNiftyAuto.Name = "mnuNiftyAuto";
            this.mnuNiftyAuto.Properties.Text = "NIFTY AUTO";
            this.mnuNiftyIT.Name = "mnuNiftyIT";
            this.mnuNiftyIT.Properties.Text = "NIFTY IT";
            this.mnuNiftyfmcg.Name = "mnuNiftyfmcg";
            this.mnuNiftyfmcg.Properties.Text = "NIFTY FMCG";
            this.mnuNiftyInfra.Name = "mnuNiftyInfra";
            this.mnuNiftyInfra.Properties.Text = "NIFTY INFRA";
            this.mnuNiftyPharma.Name = "mnuNiftyPharma";
            this.mnuNiftyPharma.Properties.Text = "NIFTY PHARMA";
            this.mnuNiftyRealty.Name = "mnuNiftyRealty";
            this.mnuNiftyRealty.Properties.Text = "NIFTY REALTY";
            this.mnuNiftyMetal.Name = "mnuNiftyMetal";
            this.mnuNiftyMetal.Properties.Text = "NIFTY METAL";
            this.mnuNiftyCommodities.Name = "mnuNiftyCommodities";
            this.mnuNiftyCommodities.Properties.Text = "NIFTY COMMODITIES";
            this.mnuNiftyConsumption.Name = "mnuNiftyConsumption";
            this.mnuNiftyConsumption.Properties.Text = "NIFTY CONSUMPTION";
            this.mnuNiftyMedia.Name = "mnuNiftyMedia";
            this.mnuNiftyMedia.Properties.Text = "NIFTY MEDIA";
            this.mnuNiftyMNC.Name = "mnuNiftyMNC";
            this.mnuNiftyMNC.Properties.Text = "NIFTY MNC";
            this.mnuNiftyPSE.Name = "mnuNiftyPSE";
            this.mnuNiftyPSE.Properties.Text = "NIFTY PSE";
            this.mnuNiftyPSUBank.Name = "mnuNiftyPSUBank";
            this.mnuNiftyPSUBank.Properties.Text = "NIFTY PSU BANK";
            this.mnuNiftyServSector.Name = "mnuNiftyServSector";
            this.mnuNiftyServSector.Properties.Text = "NIFTY SERV SECTOR";
            this.mnuBSEAuto.Name = "mnuBSEAuto";
            this.mnuBSEAuto.Properties.Text = "BSE AUTO";
            this.mnuBSEFMC.Name = "mnuBSEFMC";
            this.mnuBSEFMC.Properties.Text = "BSE FMCG";
            this.mnuBSEIT.Name = "mnuBSEIT";
            this.mnuBSEIT.Properties.Text = "BSE IT";
            this.mnuBSEMetal.Name = "mnuBSEMetal";
            this.mnuBSEMetal.Properties.Text = "BSE METAL";
            this.mnuBSERealty.Name = "mnuBSERealty";
            this.mnuBSERealty.Properties.Text = "BSE REALTY";
            this.mnuBSEOnG.Name = "mnuBSEOnG";
            this.mnuBSEOnG.Properties.Text = "BSE OIL & GAS";
            this.mnuBSEPower.Name = "mnuBSEPower";
            this.mnuBSEPower.Properties.Text = "BSE POWER";
            this.mnuNSE.Name = "mnuNSE";
            this.mnuNSE.Properties.Text = "NSE";
            this.mnuBSE.Name = "mnuBSE";
            this.mnuBSE.Properties.Text = "BSE";
            this.cmdSearchScripFixed.Name = "cmdSearchScripFixed";
            this.cmdSearchScripFixed.Properties.Text = "Search";
            this.cmdSearchScripFixed.Click += new CommandEventHandler(this.cmdSearchScripFixed_Click);
            this.cmdMTFCFixed.Name = "cmdMTFCFixed";
            this.cmdMTFCFixed.Properties.Text = "MTF";
            this.cmdStudyFixed.Name = "cmdStudyFixed";
            this.cmdStudyFixed.Properties.Text = "Study";
            this.cmdChartTypeFixed.Name = "cmdChartTypeFixed";
            this.cmdChartTypeFixed.Properties.Text = "Chart Type";
            this.cmdHorzLineFixed.Name = "cmdHorzLineFixed";
            this.cmdHorzLineFixed.Properties.Text = "Horizontal Line";
            this.cmdVertLineFixed.Name = "cmdVertLineFixed";
            this.cmdVertLineFixed.Properties.Text = "Vertical Line";
            this.cmdBuySymbolFixed.Name = "cmdBuySymbolFixed";
            this.cmdBuySymbolFixed.Properties.Text = "Buy";
            this.cmdSellSymbolFixed.Name = "cmdSellSymbolFixed";
            this.cmdSellSymbolFixed.Properties.Text = "Sell";
            this.cmdExitSymbolFixed.Name = "cmdExitSymbolFixed";
            this.cmdExitSymbolFixed.Properties.Text = "Exit";
            this.cmdTextFixed.Name = "cmdTextFixed";
            this.cmdTextFixed.Properties.Text = "Text";
            this.cmdDayFixed.Name = "cmdDayFixed";
            this.cmdDayFixed.Properties.Text = "Days";
            this.n0DFixed.Name = "n0DFixed";
            this.n0DFixed.Properties.Text = "0D";
            this.n1DFixed.Name = "n1DFixed";
            this.n1DFixed.Properties.Text = "1D";
            this.n2DFixed.Name = "n2DFixed";
            this.n2DFixed.Properties.Text = "2D";
            this.n5DFixed.Name = "n5DFixed";
            this.n5DFixed.Properties.Text = "5D";
            this.n10DFixed.Name = "n10DFixed";
            this.n10DFixed.Properties.Text = "10D";
            this.n15DFixed.Name = "n15DFixed";
            this.n15DFixed.Properties.Text = "15D";
            this.n30DFixed.Name = "n30DFixed";
            this.n30DFixed.Properties.Text = "30D";
            this.n45DFixed.Name = "n45DFixed";
            this.n45DFixed.Properties.Text = "45D";
            this.n60DFixed.Name = "n60DFixed";
            this.n60DFixed.Properties.Text = "60D";
            this.mnumktwatch.Name = "mnumktwatch";
            this.mnumktwatch.Properties.Text = "New Market Watch...";
            this.mnumktwatch.Click += new CommandEventHandler(this.mnumktwatch_Click);
            this.mnuScreeners.Name = "mnuScreeners";
            this.mnuScreeners.Properties.Text = "Screeners";
            this.mnuScreeners.Click += new CommandEventHandler(this.mnuScreeners_Click);
            this.mnuBasicAlerts.Name = "mnuBasicAlerts";
            this.mnuBasicAlerts.Properties.Text = "Basic Alerts";
            this.mnuAlertManager.Name = "mnuAlertManager";
            this.mnuAlertManager.Properties.Text = "Alert Manager";
            this.mnuAlertManager.Click += new CommandEventHandler(this.mnuAlertManager_Click);
            this.mnuExcelTrading.Name = "mnuExcelTrading";
            this.mnuExcelTrading.Properties.Text = "Excel Trading";
            //
            // nDockingToolbar3
            //
            this.nDockingToolbar3.Name = "nDockingToolbar3";
            this.nDockingToolbar3.Text = "Standard";
            this.nDockingToolbar3.Commands.Add(this.cmdLoadWorkspace);
            this.nDockingToolbar3.Commands.Add(this.cmdSaveWorkspace);
            this.nDockingToolbar3.Commands.Add(this.cmdNewChart);
            this.nDockingToolbar3.Commands.Add(this.cmdAlert);
            this.nDockingToolbar3.Commands.Add(this.cmdImportExcel);
            this.nDockingToolbar3.Commands.Add(this.cmdOrdrBook);
            this.nDockingToolbar3.Commands.Add(this.cmdTrdBook);
            this.nDockingToolbar3.Commands.Add(this.cmdAdminPosition);
            this.nDockingToolbar3.Commands.Add(this.cmdCashPosition);
            this.nDockingToolbar3.Commands.Add(this.cmdHoldings);
            this.nDockingToolbar3.Commands.Add(this.cmdHelp);
            this.nDockingToolbar3.Items.Add(new ToolStripControlHost(this.nExchangeCb));
            this.nDockingToolbar3.Items.Add(new ToolStripControlHost(this.nMarketStatusCb));
            //
            // nDockingToolbar4
            //
            this.nDockingToolbar4.Name = "nDockingToolbar4";
            this.nDockingToolbar4.Text = "Chart";
            this.nDockingToolbar4.Commands.Add(this.cmdZoomIn);
            this.nDockingToolbar4.Commands.Add(this.cmdZoomOut);
            this.nDockingToolbar4.Commands.Add(this.cmdScrollLeft);
            this.nDockingToolbar4.Commands.Add(this.cmdScrollRight);
            this.nDockingToolbar4.Commands.Add(this.cmdTemplate);
            this.nDockingToolbar4.Commands.Add(this.cmdDelete);
            //
            // nDockingToolbar1
            //
            this.nDockingToolbar1.Name = "nDockingToolbar1";
            this.nDockingToolbar1.Text = "Chart Style";
            this.nDockingToolbar1.Commands.Add(this.nCommand1);
            this.nDockingToolbar1.Items.Add(this.cboPriceStyles);
            this.nDockingToolbar1.Commands.Add(this.nCommand2);
            this.nDockingToolbar1.Items.Add(this.cboIndicators);
            //
            // nDockingToolbar2
            //
            this.nDockingToolbar2.Name = "nDockingToolbar2";
            this.nDockingToolbar2.Text = "Drawing Tools";
            this.nDockingToolbar2.Commands.Add(this.cmdTrendLine);
            this.nDockingToolbar2.Commands.Add(this.cmdEllipse);
            this.nDockingToolbar2.Commands.Add(this.cmdSpeedLines);
            this.nDockingToolbar2.Commands.Add(this.cmdGannFan);
            this.nDockingToolbar2.Commands.Add(this.cmdFibonacciArcs);
            this.nDockingToolbar2.Commands.Add(this.cmdFibRetracements);
            this.nDockingToolbar2.Commands.Add(this.cmdFibFan);
            this.nDockingToolbar2.Commands.Add(this.cmdFibTimeZones);
            this.nDockingToolbar2.Commands.Add(this.cmdTironeLevels);
            this.nDockingToolbar2.Commands.Add(this.cmdQuadLines);
            this.nDockingToolbar2.Commands.Add(this.cmdRaffRegression);
            this.nDockingToolbar2.Commands.Add(this.cmdErrorChannel);
            this.nDockingToolbar2.Commands.Add(this.cmdRectangle);
            this.nDockingToolbar2.Commands.Add(this.cmdFreeHandDrawing);
            //
            // nDockingToolbar5
            //
            this.nDockingToolbar5.Name = "nDockingToolbar5";
            this.nDockingToolbar5.Text = "Chart Tools";
            this.nDockingToolbar5.Commands.Add(this.cmdSearchScripFixed);
            this.nDockingToolbar5.Items.Add(new ToolStripControlHost(this.cboIntervalFrameFixed));
            this.nDockingToolbar5.Commands.Add(this.cmdMTFCFixed);
            this.nDockingToolbar5.Items.Add(new ToolStripControlHost(this.cboTechnicalAnalysisFixed));
            this.nDockingToolbar5.Commands.Add(this.cmdStudyFixed);
            this.nDockingToolbar5.Items.Add(new ToolStripControlHost(this.cboPriceStyleChartFixed));
            this.nDockingToolbar5.Commands.Add(this.cmdChartTypeFixed);
            this.nDockingToolbar5.Commands.Add(this.cmdDayFixed);
            this.nDockingToolbar5.Items.Add(new ToolStripControlHost(this.cboDaysChartFixed));
            this.nDockingToolbar5.Commands.Add(this.cmdHorzLineFixed);
            this.nDockingToolbar5.Commands.Add(this.cmdVertLineFixed);
            this.nDockingToolbar5.Commands.Add(this.cmdBuySymbolFixed);
            this.nDockingToolbar5.Commands.Add(this.cmdSellSymbolFixed);
            this.nDockingToolbar5.Commands.Add(this.cmdExitSymbolFixed);
            this.nDockingToolbar5.Commands.Add(this.cmdTextFixed);
            //
            // combo boxes
            //
            this.cboPriceStyles.Name = "cboPriceStyles";
            this.cboIndicators.Name = "cboIndicators";
            this.cboIntervalFrameFixed.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboIntervalFrameFixed.Name = "cboIntervalFrameFixed";
            this.cboTechnicalAnalysisFixed.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboTechnicalAnalysisFixed.Name = "cboTechnicalAnalysisFixed";
            this.cboPriceStyleChartFixed.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboPriceStyleChartFixed.Items.AddRange(new object[] { "Candle", "Bar", "Line" });
            this.cboPriceStyleChartFixed.Name = "cboPriceStyleChartFixed";
            this.cboDaysChartFixed.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboDaysChartFixed.Name = "cboDaysChartFixed";
            this.cboPriceStyleChartFixed.SelectedIndexChanged += new System.EventHandler(this.cboPriceStyleChartFixed_SelectedIndexChanged);
            this.nExchangeCb.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nExchangeCb.Name = "nExchangeCb";
            this.nExchangeCb.Size = new Size(80, 22);
            this.nExchangeCb.SelectedIndexChanged += new System.EventHandler(this.nExchangeCb_SelectedIndexChanged);
            this.nMarketStatusCb.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nMarketStatusCb.Name = "nMarketStatusCb";
            this.nMarketStatusCb.Size = new Size(180, 22);
            //
            // m_CmdBarsManager
            //
            this.m_CmdBarsManager.Toolbars.AddRange(new ToolStrip[] { this.m_MenuBar, this.nDockingToolbar3, this.nDockingToolbar4, this.nDockingToolbar1, this.nDockingToolbar2, this.nDockingToolbar5 });
            this.m_CmdBarsManager.ParentControl = this;
            //
            // nStatusBar1
            //
            this.nStatusBarPanel1.AutoSize = StatusBarPanelAutoSize.Spring;
            this.nStatusBarPanel1.Name = "nStatusBarPanel1";
            this.nStatusBarPanel2.Name = "nStatusBarPanel2";
            this.nStatusBarPanel2.Width = 24;
            this.nStatusBarPanel3.Name = "nStatusBarPanel3";
            this.nStatusBarPanel3.Width = 110;
            this.nStatusBarPanel4.Name = "nStatusBarPanel4";
            this.nStatusBarPanel4.Width = 150;
            this.nStatusBarPanel5.Name = "nStatusBarPanel5";
            this.nStatusBarPanel5.ToolTipText = "Symbols in all market watches";
            this.nStatusBarPanel5.Width = 50;
            this.nStatusBar1.Name = "nStatusBar1";
            this.nStatusBar1.Panels.AddRange(new StatusBarPanel[] { this.nStatusBarPanel1, this.nStatusBarPanel2, this.nStatusBarPanel3, this.nStatusBarPanel4, this.nStatusBarPanel5 });
            this.nStatusBar1.ShowPanels = true;
            this.nStatusBar1.DoubleClick += new System.EventHandler(this.nStatusBar1_DoubleClick);
            this.nRichTextLabel1.Name = "nRichTextLabel1";
            this.nRichTextLabel1.Visible = false;
            //
            // timers and worker
            //
            this.frmMainUpdateTimetimer.Interval = 1000;
            this.tmrClearAlerts.Interval = 60000;
            this.tmrClearAlerts.Enabled = true;
            this.tmrClearAlerts.Tick += new System.EventHandler(this.tmrClearAlerts_Tick);
            this.BackgroundWorker1.DoWork += new DoWorkEventHandler(this.BackgroundWorker1_DoWork);
            //
            // frmMain
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1024, 700);
            this.Controls.Add(this.nRichTextLabel1);
            this.Controls.Add(this.nStatusBar1);
            this.m_DockManager.Form = this;
            this.Name = "frmMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = Global.AppName;
            this.FormClosing += new FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
