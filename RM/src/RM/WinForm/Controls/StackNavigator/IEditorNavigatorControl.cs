using BradaVik.SolarTarget;
using BrinoTra.Controls;
using BrinoTra.Types;
using BrinoTra.Types.Serialization;
using RM.Presentation;

namespace RM.WinForm.Controls.StackNavigator
{
    /// <summary>
    /// The navigator beside the layout editor, as NavAndEditorControl drives it: the events it
    /// forwards from its panels and the state the host pushes into them.
    /// </summary>
    public interface IEditorNavigatorControl
    {
        event RoofSizeControl.RoofOffsetEventHandler RoofOffsetsChanged;
        event RoofSizeControl.StateEventHandler DrawDimensionsEvent;
        event RoofSizeControl.StateEventHandler PanelPortraitEvent;
        event SurveyManager.SurveyEventNameDelegate SurveySelected;
        event SurveyManager.SurveyEventDelegate SurveyAddEvent;
        event SurveyManager.SurveyAutoAdjustDelegate SurveyAdjustEvent;
        event SurveyManager.SurveyEventNameDelegate SurveyCopyEvent;
        event SurveyManager.SurveyEventNameDelegate SurveyEditEvent;
        event SurveyManager.SurveyEventNameDelegate SurveyDeleteEvent;
        event RoofSizeControl.NoStateEventHandler AddCorner;
        event RoofSizeControl.NoStateEventHandler AddRoundZone;
        event RoofSizeControl.NoStateEventHandler AddSquareZone;
        event ArrangeControl.UndoHandler UndoEvent;
        event ArrangeControl.UndoHandler RedoEvent;
        event CurrentActiveEventHandler CurrentActiveControl;

        DesignPresenter DesignPresenter { set; }
        PanelConfigurationControl PanelConfigControl { set; }
        ISolarTarget SingleSolarTarget { set; }
        SiteImageAndOverlay SiteImageAndOverlay { set; }
        ModuleSpacing ModuleSpacing { get; set; }
        RoofSetbacks RoofSetbacks { set; }
        NavBarControl ActiveNavBar { get; set; }
        EquipmentType EquipmentType { set; }
        bool Portrait { set; }
        bool PanelAddState { set; }
        int StringsPerInverter { set; }
        int ModulesPerString { set; }
        bool AutoAdjustableImagesCheckBox { set; }
        bool DrawDimensions { set; }

        void SetInverterTreeControl(InverterTreeControl inverterTreeControl);
        void CornerChanged();
        void NoModuleZoneChanged();
        void SetUndoState(string undoState, string redoState);
        void ClearAllSurveys();
        void AddSurvey(string key);
        void DeleteSurvey(string surveyLocationKey);
        void SurveyChanged();
        void PanelChanged();
        void EnableAdjustableImages(bool enableDisable);
        void RefreshFromPresenter();
    }
}
