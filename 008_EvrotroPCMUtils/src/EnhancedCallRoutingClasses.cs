using System;
using System.Collections.Generic;
namespace EvroTro.PCM.Utils
{
    #region INterfaces
    /// <summary>
    /// Public Interface for all Callrouting Items
    /// </summary>
    public interface IEnhancedCallRoutingItem : ICloneable
    {
        /// <summary>
        /// Name Property
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Returns a ValidationCode indicating whether the item is valid
        /// </summary>
        ECRRestrict.ValidationCode IsValid { get; }
        /// <summary>
        /// Database ID
        /// </summary>
        int DatabaseID { get; }
        /// <summary>
        /// Get error code in a string representation
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        string GetErrorCodeStr(ECRRestrict.ValidationCode code);
    }
    /// <summary>
    /// Public Interface for a single Component (Criteria or Action)
    /// </summary>
    public interface IEnhancedCallRoutingAction : IEnhancedCallRoutingItem
    {
        /// <summary>
        /// Enumertion to Describe which specific Action this is
        /// </summary>
        ECRActionID ID {get;}
        /// <summary>
        /// Set an html element enabling hyperlink mode
        /// </summary>
        /// <param name="element"></param>
        void SetHyperlinkElement(ref System.Windows.Forms.HtmlElement element);
        /// <summary>
        /// Get the current hyperlink state
        /// </summary>
        bool IsHyperlink { get;}
        /// <summary>
        /// Get a shorter equivalent name for the action
        /// </summary>
        string ShortName { get;}
    }
    /// <summary>
    /// Public Interface for a single Component (Criteria or Action)
    /// </summary>
    public interface IEnhancedCallRoutingCriteria : IEnhancedCallRoutingItem
    {
        /// <summary>
        /// Enumeration to Describe which specific criteria this is
        /// </summary>
        ECRCriteriaID ID { get; }
        /// <summary>
        /// Set an html element enabling hyperlink mode
        /// </summary>
        /// <param name="element"></param>
        void SetHyperlinkElement(ref System.Windows.Forms.HtmlElement element);
        /// <summary>
        /// Get the current hyperlink state
        /// </summary>
        bool IsHyperlink { get; }
    }
    /// <summary>
    /// Public Interface for a class that provides serializing to an ECR Number List
    /// </summary>
    public interface IECRNumberSerializer
    {
        /// <summary>
        /// Returns a List of ECRNumberType Items
        /// </summary>
        List<ECRNumberType> NumberList { get;}
    }
    #endregion //Interfaces
}
