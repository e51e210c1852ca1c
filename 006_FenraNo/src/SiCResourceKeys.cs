/*
 * Supplies the ComponentResourceKey values that name styles, template selectors, images, icons and
 * a background in the theme dictionaries, each built on its first read and then kept in a static
 * field. A key is matched by its owner type plus its string id, so XAML that defines one of these
 * resources must use the same owner type and id. The keys fall into three groups by owner type:
 * SiCStepMenu, this class itself, and SiCMenu. Every getter follows the same check-create-return
 * pattern, so after the first read each property hands back the same cached instance.
 */
using FenraNo.StepMenu;
using System.Windows;
using System.Windows.Controls;

namespace FenraNo
{
    /// <summary>
    /// the global DictonaryKeys are here
    /// </summary>
    public static class SiCResourceKeys
    {

        #region private properties

        /// <summary>
        /// Backing fields for the keys below; each one stays null until its property is first read
        /// and is never cleared again.
        /// </summary>
        private static ComponentResourceKey _StepMenuNextContentButtonStyleResourceKey;

        private static ComponentResourceKey _StepMenuNextButtonStyleResourceKey;

        private static ComponentResourceKey _StepMenuBackButtonStyleResourceKey;

        private static ComponentResourceKey _StepMenuBackContentButtonStyleResourceKey;

        private static ComponentResourceKey _StepMenuControlButtonStyleResourceKey;

        private static ComponentResourceKey _StepMenuProgressBarStyleResourceKey;

        private static ComponentResourceKey _StepMenuContentButtonStyleResourceKey;

        private static ComponentResourceKey _StepMenuContentOkCancelFrameStyleResourceKey;

        private static ComponentResourceKey _StepMenuContentOkCancelStyleResourceKey;

        private static ComponentResourceKey _ContentDynamicUpBottomStyleResourceKey;

        private static ComponentResourceKey _StepMenuItemTemplateSelectorResourceKey;

        private static ComponentResourceKey _SelectionListBubbleStyleResourceKey;

        private static ComponentResourceKey _SelectionListBubbleItemTemplateSelectorResourceKey;

        private static ComponentResourceKey _SiRCancelImageResourceKey;

        private static ComponentResourceKey _SiROkImageResourceKey;

        private static ComponentResourceKey _SiRCancelIconResourceKey;

        private static ComponentResourceKey _SiROkIconResourceKey;

        private static ComponentResourceKey _SiLevelUpIconResourceKey;

        private static ComponentResourceKey _StandardButtonStyleResourceKey;

        private static ComponentResourceKey _ProgressBarStyleResourceKey;

        private static ComponentResourceKey _ToolControlBackgroundResourceKey;

        private static ComponentResourceKey _BagelStyleResourceKey;

        private static ComponentResourceKey _BagelItemStyleResourceKey;

        private static ComponentResourceKey _sidePanelBagelItemStyleResourceKey;

        private static ComponentResourceKey _BagelSubItemStyleResourceKey;

        #endregion

        #region StepMenu

        /// <summary>
        /// Gets the StepMenuNextContentButtonStyle Resource Key
        /// </summary>
        public static ComponentResourceKey StepMenuNextContentButtonStyleResourceKey
        {
            // Lazy getter: the null check decides whether to build the key, so construction
            // happens on the first read only.
            get
            {
                // The owner type passed here is SiCStepMenu, so the resource has to be declared
                // for that type with the id "NextContentButtonStyle".
                if (_StepMenuNextContentButtonStyleResourceKey == null)
                    _StepMenuNextContentButtonStyleResourceKey = new ComponentResourceKey(typeof(SiCStepMenu), "NextContentButtonStyle");
                return _StepMenuNextContentButtonStyleResourceKey;
            }
        }

        /// <summary>
        /// Gets the StepMenuNextButtonStyle Resource Key
        /// </summary>
        public static ComponentResourceKey StepMenuNextButtonStyleResourceKey
        {
            get
            {
                // Same pattern as above; only the id string differs, and it must match the
                // resource key exactly, including case.
                if (_StepMenuNextButtonStyleResourceKey == null)
                    _StepMenuNextButtonStyleResourceKey = new ComponentResourceKey(typeof(SiCStepMenu), "NextButtonStyle");
                return _StepMenuNextButtonStyleResourceKey;
            }
        }

        /// <summary>
        /// Gets the StepMenuBackButtonStyle Resource Key
        /// </summary>
        public static ComponentResourceKey StepMenuBackButtonStyleResourceKey
        {
            get
            {
                if (_StepMenuBackButtonStyleResourceKey == null)
                    _StepMenuBackButtonStyleResourceKey = new ComponentResourceKey(typeof(SiCStepMenu), "BackButtonStyle");
                return _StepMenuBackButtonStyleResourceKey;
            }
        }
        /// <summary>
        /// Gets the StepMenuBackContentButtonStyle Resource Key
        /// </summary>
        public static ComponentResourceKey StepMenuBackContentButtonStyleResourceKey
        {
            get
            {
                if (_StepMenuBackContentButtonStyleResourceKey == null)
                    _StepMenuBackContentButtonStyleResourceKey = new ComponentResourceKey(typeof(SiCStepMenu), "BackContentButtonStyle");
                return _StepMenuBackContentButtonStyleResourceKey;
            }
        }

        /// <summary>
        /// Gets the StepMenuControlButtonStyle Resource Key
        /// </summary>
        public static ComponentResourceKey StepMenuControlButtonStyleResourceKey
        {
            get
            {
                if (_StepMenuControlButtonStyleResourceKey == null)
                    _StepMenuControlButtonStyleResourceKey = new ComponentResourceKey(typeof(SiCStepMenu), "ControlButtonStyle");
                return _StepMenuControlButtonStyleResourceKey;
            }
        }

        /// <summary>
        /// Gets the StepMenuProgressBarStyle Resource Key
        /// </summary>
        public static ComponentResourceKey StepMenuProgressBarStyleResourceKey
        {
            // On the first read a new key is created with SiCStepMenu as owner; every later read
            // returns that stored key.
            get
            {
                // Unlike the other SiCStepMenu ids, this one keeps the "StepMenu" prefix, so the
                // dictionary entry must be named "StepMenuProgressBarStyle" and not
                // "ProgressBarStyle".
                if (_StepMenuProgressBarStyleResourceKey == null)
                    _StepMenuProgressBarStyleResourceKey = new ComponentResourceKey(typeof(SiCStepMenu), "StepMenuProgressBarStyle");
                return _StepMenuProgressBarStyleResourceKey;
            }
        }

        /// <summary>
        /// Gets the StepMenuContentButtonStyle Resource Key
        /// </summary>
        public static ComponentResourceKey StepMenuContentButtonStyleResourceKey
        {
            get
            {
                if (_StepMenuContentButtonStyleResourceKey == null)
                    _StepMenuContentButtonStyleResourceKey = new ComponentResourceKey(typeof(SiCStepMenu), "ContentButtonStyle");
                return _StepMenuContentButtonStyleResourceKey;
            }
        }


        /// <summary>
        /// Gets the StepMenuContentOKandCancel frame Resource Key
        /// </summary>
        internal static ComponentResourceKey StepMenuContentOkCancelFrameStyleResourceKey
        {
            // This key and the next three are internal, so only code in this assembly can read
            // them through this class.
            get
            {
                // Owner is SiCStepMenu again; the id names the frame around the OK/Cancel content.
                if (_StepMenuContentOkCancelFrameStyleResourceKey == null)
                    _StepMenuContentOkCancelFrameStyleResourceKey = new ComponentResourceKey(typeof(SiCStepMenu), "ContentOkCancelFrameStyle");
                return _StepMenuContentOkCancelFrameStyleResourceKey;
            }
        }

        /// <summary>
        /// Gets the StepMenuContentOKandCancel Resource Key
        /// </summary>
        internal static ComponentResourceKey StepMenuContentOkCancelStyleResourceKey
        {
            get
            {
                if (_StepMenuContentOkCancelStyleResourceKey == null)
                    _StepMenuContentOkCancelStyleResourceKey = new ComponentResourceKey(typeof(SiCStepMenu), "ContentOkCancelStyle");
                return _StepMenuContentOkCancelStyleResourceKey;
            }
        }

        /// <summary>
        /// Gets the ContentDynamicUpBottomStyle Resource Key
        /// </summary>
        internal static ComponentResourceKey ContentDynamicUpBottomStyleResourceKey
        {
            get
            {
                // Still grouped under SiCStepMenu, even though the id does not name the step menu.
                if (_ContentDynamicUpBottomStyleResourceKey == null)
                    _ContentDynamicUpBottomStyleResourceKey = new ComponentResourceKey(typeof(SiCStepMenu), "ContentDynamicUpBottomStyle");
                return _ContentDynamicUpBottomStyleResourceKey;
            }
        }

        /// <summary>
        /// Gets the StepMenuItemTemplateSelector Resource Key
        /// </summary>
        internal static ComponentResourceKey StepMenuItemTemplateSelectorResourceKey
        {
            get
            {
                // The resource behind this key is a template selector for step menu items rather
                // than a style.
                if (_StepMenuItemTemplateSelectorResourceKey == null)
                    _StepMenuItemTemplateSelectorResourceKey = new ComponentResourceKey(typeof(SiCStepMenu), "ItemTemplateSelector");
                return _StepMenuItemTemplateSelectorResourceKey;
            }
        }

        #endregion StepMenu

        /// <summary>
        /// Gets the SelectionListBubble style resource key.
        /// </summary>
        /// <value>The SelectionListBubble style resource key.</value>
        public static ComponentResourceKey SelectionListBubbleStyleResourceKey
        {
            // From here on the owner type is SiCResourceKeys itself, so resources must be declared
            // with this class as the key's type.
            get
            {
                // Two keys with the same id but different owner types are distinct, so this one
                // does not clash with any SiCStepMenu or SiCMenu key.
                if (_SelectionListBubbleStyleResourceKey == null)
                    _SelectionListBubbleStyleResourceKey = new ComponentResourceKey(typeof(SiCResourceKeys), "SelectionListBubbleStyle");
                return _SelectionListBubbleStyleResourceKey;
            }
        }

        /// <summary>
        /// Gets the SelectionListBubbleItemTemplateSelector style resource key.
        /// </summary>
        /// <value>The SelectionListBubbleItemTemplateSelector style resource key.</value>
        public static ComponentResourceKey SelectionListBubbleItemTemplateSelectorResourceKey
        {
            get
            {
                // The construction spans two lines; the result is cached exactly like the
                // single-line cases.
                if (_SelectionListBubbleItemTemplateSelectorResourceKey == null)
                    _SelectionListBubbleItemTemplateSelectorResourceKey = 
                        new ComponentResourceKey(typeof(SiCResourceKeys), "SelectionListBubbleItemTemplateSelector");
                return _SelectionListBubbleItemTemplateSelectorResourceKey;
            }
        }

        /// <summary>
        /// Gets the SiRCancelImage resource key.
        /// </summary>
        public static ComponentResourceKey SiRCancelImageResourceKey
        {
            // Images and icons below are separate keys: "SiRCancelImage" and "SiRCancelIcon" name
            // two different resources.
            get
            {
                if (_SiRCancelImageResourceKey == null)
                    _SiRCancelImageResourceKey = new ComponentResourceKey(typeof(SiCResourceKeys), "SiRCancelImage");
                return _SiRCancelImageResourceKey;
            }
        }

        /// <summary>
        /// Gets the SiROkImage resource key.
        /// </summary>
        public static ComponentResourceKey SiROkImageResourceKey
        {
            get
            {
                if (_SiROkImageResourceKey == null)
                    _SiROkImageResourceKey = new ComponentResourceKey(typeof(SiCResourceKeys), "SiROkImage");
                return _SiROkImageResourceKey;
            }
        }

        /// <summary>
        /// Gets the SiRCancelIconResourceKey Icon resource key.
        /// </summary>
        public static ComponentResourceKey SiRCancelIconResourceKey
        {
            get
            {
                if (_SiRCancelIconResourceKey == null)
                    _SiRCancelIconResourceKey = new ComponentResourceKey(typeof(SiCResourceKeys), "SiRCancelIcon");
                return _SiRCancelIconResourceKey;
            }
        }

        /// <summary>
        /// Gets the SiROkIconResourceKey Icon resource key.
        /// </summary>
        public static ComponentResourceKey SiROkIconResourceKey
        {
            get
            {
                if (_SiROkIconResourceKey == null)
                    _SiROkIconResourceKey = new ComponentResourceKey(typeof(SiCResourceKeys), "SiROkIcon");
                return _SiROkIconResourceKey;
            }
        }

        /// <summary>
        /// Gets the SiLevelUpIcon resource key.
        /// </summary>
        public static ComponentResourceKey SiLevelUpIconResourceKey
        {
            // Created on the first read with owner SiCResourceKeys and id "SiLevelUpIcon", then
            // reused.
            get
            {
                if (_SiLevelUpIconResourceKey == null)
                    _SiLevelUpIconResourceKey = new ComponentResourceKey(typeof(SiCResourceKeys), "SiLevelUpIcon");
                return _SiLevelUpIconResourceKey;
            }
        }

        /// <summary>
        /// Gets the resource key for the standard button style, owned by SiCResourceKeys with id
        /// "StandardButtonStyle".
        /// </summary>
        public static ComponentResourceKey StandardButtonStyleResourceKey
        {
            get
            {
                if (_StandardButtonStyleResourceKey == null)
                    _StandardButtonStyleResourceKey = new ComponentResourceKey(typeof(SiCResourceKeys), "StandardButtonStyle");
                return _StandardButtonStyleResourceKey;
            }
        }

        /// <summary>
        /// Gets the resource key for the general progress bar style; its id "ProgressBarStyle"
        /// differs from the step menu key "StepMenuProgressBarStyle", and the owner type differs
        /// too.
        /// </summary>
        public static ComponentResourceKey ProgressBarStyleResourceKey
        {
            get
            {
                if (_ProgressBarStyleResourceKey == null)
                    _ProgressBarStyleResourceKey = new ComponentResourceKey(typeof(SiCResourceKeys), "ProgressBarStyle");
                return _ProgressBarStyleResourceKey;
            }
        }
        /// <summary>
        /// Gets the resource key for the tool control background, owned by SiCResourceKeys with id
        /// "ToolControlBackground".
        /// </summary>
        public static ComponentResourceKey ToolControlBackgroundResourceKey
        {
            get
            {
                if (_ToolControlBackgroundResourceKey == null)
                    _ToolControlBackgroundResourceKey = new ComponentResourceKey(typeof(SiCResourceKeys), "ToolControlBackground");
                return _ToolControlBackgroundResourceKey;
            }
        }


        /// <summary>
        /// the DictonaryKeys for the Bagle Menu in six Quickselect
        /// </summary>
        public static ComponentResourceKey BagelStyleResourceKey
        {
            // From here on the owner type is SiCMenu, so these resources must be declared for that
            // type.
            get
            {
                if (_BagelStyleResourceKey == null)
                    _BagelStyleResourceKey = new ComponentResourceKey(typeof(SiCMenu), "BagelStyle");
                return _BagelStyleResourceKey;
            }
        }

        /// <summary>
        /// Gets the resource key for a single item style of the bagel menu, owned by SiCMenu.
        /// </summary>
        public static ComponentResourceKey BagelItemStyleResourceKey
        {
            get
            {
                if (_BagelItemStyleResourceKey == null)
                    _BagelItemStyleResourceKey = new ComponentResourceKey(typeof(SiCMenu), "BagelItemStyle");
                return _BagelItemStyleResourceKey;
            }
        }

        /// <summary>
        /// Gets the resource key for bagel items shown in the side panel; its id
        /// "SidePanelBagelItemStyle" keeps it apart from "BagelItemStyle".
        /// </summary>
        public static ComponentResourceKey SidePanelBagelItemStyleResourceKey
        {
            get
            {
                // The backing field name starts in lower case, unlike the others; it is read and
                // written only in this getter.
                if (_sidePanelBagelItemStyleResourceKey == null)
                    _sidePanelBagelItemStyleResourceKey = new ComponentResourceKey(typeof(SiCMenu), "SidePanelBagelItemStyle");
                return _sidePanelBagelItemStyleResourceKey;
            }
        }

        /// <summary>
        /// Gets the resource key for bagel sub-item styles, owned by SiCMenu with id
        /// "BagelSubItemStyle".
        /// </summary>
        public static ComponentResourceKey BagelSubItemStyleResourceKey
        {
            get
            {
                // The last key follows the same pattern: built once on the first read and returned
                // unchanged afterwards.
                if (_BagelSubItemStyleResourceKey == null)
                    _BagelSubItemStyleResourceKey = new ComponentResourceKey(typeof(SiCMenu), "BagelSubItemStyle");
                return _BagelSubItemStyleResourceKey;
            }
        }
    }
}
