/*
 * Decides which appearance-effect property pages (shadow, bevel, fill, outline and trend dynamics)
 * a selected object gets in the property sheet. Each page check asks the appearance adapter
 * service from AppearanceCommandFacade for an adapter for the object, then for a default info of
 * one interface. If the service, the adapter or the info is missing, that page is left out. The
 * shadow page is further limited to PC targets, read through the target service. A
 * SupportEffectsPropertyAttribute on the object can switch off shadow and bevel.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls.PropertySheet;
using Peldevio.ApplicationFramework.Controls.Commands;
using Peldevio.ApplicationFramework.Controls.RibbonContent.PropertyPages;
using Core.Controls.Api.Attributes;
using System.ComponentModel;
using System.Windows;
using Core.Api.Service;
using Core.Api.ProjectTarget;

namespace Peldevio.ApplicationFramework.Tools.PropertySheet
{
   public class EffectsPropertyPageProvider : PropertyPageProvider
   {
      /// <summary>
      /// Liefert die Typen der zu den Properties gehörenden Controls
      /// </summary>
      /// <param name="contextObject">Objekt für dessen Properties geeignete Controls gesucht werden</param>
      /// <returns>Typ des Controls einer Property.</returns>
      protected override IList<IPropertyPageInfo> GetTypesOfPropertyPages(object contextObject)
      {
         // Pages are appended in a fixed order (shadow, bevel, fill, outline, trend dynamics),
         // though the sheet service later sorts them by title.
         if (SupportShadowProperty(contextObject))
         {
            var ppi = new PropertyPageProviderInfo(TryGetResourcedString("Shadow"), typeof(ShadowPropertyPage), false, null, false);
            m_PropertyPageInfos.Add(ppi);
         }

         if (SupportBevelProperty(contextObject))
         {
            var ppi = new PropertyPageProviderInfo(TryGetResourcedString("Bevel"), typeof(BevelPropertyPage), false, null, false);
            m_PropertyPageInfos.Add(ppi);
         }

         if (SupportFillProperty(contextObject))
         {
            var ppi = new PropertyPageProviderInfo(TryGetResourcedString("Fill"), typeof(GradientFillPropertyPage), false, null, false);
            m_PropertyPageInfos.Add(ppi);
         }

         if (SupportStrokeProperty(contextObject))
         {
            var ppi = new PropertyPageProviderInfo(TryGetResourcedString("Outline"), typeof(OutlinePropertyPage), false, null, false);
            m_PropertyPageInfos.Add(ppi);
         }

         // This is an exact type comparison, so a class derived from TrendViewer does not get the
         // dynamics page.
         if (contextObject.GetType() == typeof(Peldevio.ApplicationFramework.Controls.Trend.TrendViewer))
         {
            var ppi = new PropertyPageProviderInfo(TryGetResourcedString("DynamicsDisplay"), typeof(TrendDynamicsPropertyPage), false, null, false);
            m_PropertyPageInfos.Add(ppi);
         }

         // When no page applies, the method returns null rather than an empty list, and the sheet
         // service skips null results.
         if (m_PropertyPageInfos.Count == 0)
         {
            return null;
         }

         return m_PropertyPageInfos;
      }
      

      private bool SupportShadowProperty(object contextObject)
      {
         // Shadow is checked first against the current target: if no terminal is resolved, or it
         // is not a PC, no shadow page appears whatever the object is.
         if (!IsProjectPC)
            return false;

         SupportEffectsPropertyAttribute effectsPropertyAttribute = TypeDescriptor.GetAttributes(contextObject)[typeof(SupportEffectsPropertyAttribute)] as SupportEffectsPropertyAttribute;
         // An absent attribute allows the page; only an attribute that is present with
         // SupportShadow false vetoes it.
         if (effectsPropertyAttribute != null && !effectsPropertyAttribute.SupportShadow)
            return false;

         if (GetDefaultEffectInfo(contextObject) == null)
            return false;

         // Even when effect info is available, only WPF FrameworkElements get the shadow page.
         return (contextObject is System.Windows.FrameworkElement);
      }

      private bool SupportBevelProperty(object contextObject)
      {
         SupportEffectsPropertyAttribute effectsPropertyAttribute = TypeDescriptor.GetAttributes(contextObject)[typeof(SupportEffectsPropertyAttribute)] as SupportEffectsPropertyAttribute;
         // Same attribute rule as for shadow, using SupportBevel. Unlike shadow, bevel needs
         // neither a PC target nor a FrameworkElement, only an IEffectsInfo default.
         if (effectsPropertyAttribute != null && !effectsPropertyAttribute.SupportBevel)
            return false;

         return (GetDefaultEffectsInfo(contextObject) != null);
      }

      private IAppearanceAdapter GetAppearanceAdapter(object contextObject)
      {
         // If the facade has no adapter service, every Get*Info helper returns null and no effect
         // page is offered.
         IAppearanceAdapterService appeareanceAdapterService = AppearanceCommandFacade.Instance.AppeareanceAdapterService;
         if (appeareanceAdapterService == null)
            return null;

         return appeareanceAdapterService.GetAppearanceAdapter(contextObject);
      }

      private IEffectInfo GetDefaultEffectInfo(object contextObject)
      {
         IAppearanceAdapter appearanceAdapter = GetAppearanceAdapter(contextObject);
         if (appearanceAdapter == null)
            return null;

         // The type argument selects which kind of default info the adapter reports; null means
         // the object does not support that appearance aspect.
         return appearanceAdapter.GetDefaultInfo<IEffectInfo>();
      }

      private IEffectsInfo GetDefaultEffectsInfo(object contextObject)
      {
         IAppearanceAdapter appearanceAdapter = GetAppearanceAdapter(contextObject);
         if (appearanceAdapter == null)
            return null;

         return appearanceAdapter.GetDefaultInfo<IEffectsInfo>();
      }

      private IFillInfo GetFillInfo(object contextObject)
      {
         IAppearanceAdapter appearanceAdapter = GetAppearanceAdapter(contextObject);
         if (appearanceAdapter == null)
            return null;

         return appearanceAdapter.GetDefaultInfo<IFillInfo>();
      }

      private IStrokeInfo GetStrokeInfo(object contextObject)
      {
         IAppearanceAdapter appearanceAdapter = GetAppearanceAdapter(contextObject);
         if (appearanceAdapter == null)
            return null;

         return appearanceAdapter.GetDefaultInfo<IStrokeInfo>();
      }

      private bool SupportFillProperty(object contextObject)
      {

         // Fill and outline follow one pattern: the adapter must supply the info and the object
         // must be a FrameworkElement.
         if (GetFillInfo(contextObject) == null)
            return false;

         return contextObject is System.Windows.FrameworkElement;
      }

      private bool SupportStrokeProperty(object contextObject)
      {

         if (GetStrokeInfo(contextObject) == null)
            return false;

         return contextObject is System.Windows.FrameworkElement;
      }

      private bool IsProjectPC
      {
         get
         {
            // A null terminal counts as not a PC.
            if (Terminal != null)
               return Terminal.IsPC;
            return false;
         }
      }

      private ITerminal Terminal
      {
         get
         {
            // Resolved on every read through the service container: the current target info, its
            // terminal description, then a cast to ITerminal.
            return this.Target.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>();
         }
      }

      private ITargetService Target
      {
         get
         {
            return ServiceContainerCF.GetService<ITargetService>();
         }
      }
   }
}
