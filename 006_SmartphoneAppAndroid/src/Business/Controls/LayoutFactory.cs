/*
 * Turns a tree of layout definitions into nested Android LinearLayouts and controls.
 * CreateLayoutStacks walks the tree recursively: CreateInstance either builds a LinearLayout for a
 * container or hands a control to CreateView, which picks a wrapper through Create, binds row
 * data, sets visibility and hooks bindings. Building a container pushes a ContainerInfo onto a
 * static list and overwrites a static gravity. After the container's children are built,
 * CreateLayoutStacks pops that entry and restores the gravity, so the list always mirrors the
 * current nesting. ClearContainer resets the list between builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Business.Controls.LayoutControls;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.App.Android.Business.Controls
{
  public static class LayoutFactory
  {
    /// <summary>
    /// Stack of the containers currently being built; the last entry is the innermost one, and its
    /// halved Spacing feeds child margins and control spacing.
    /// </summary>
    private static readonly List<ContainerInfo> _containers = new List<ContainerInfo>();
    /// <summary>
    /// Alignment of the innermost container being built; CreateInstance reads it for each control
    /// it creates.
    /// </summary>
    private static GravityFlags _parentGravity;

    /// <summary>
    /// Clears all cached layout containers
    /// </summary>
    public static void ClearContainer()
    {
      _containers.Clear();
    }

    /// <summary>
    /// Creates a Layout control hierarchy based on the Layout control definition
    /// </summary>
    public static ILayoutWrapper Create(
      Context c,
      LayoutControlDefinition definition,
      DynamicFormViewModelShared fm,
      GravityFlags parentGravity,
      Orientation parentOrientation,
      int spacing,
      bool grow,
      bool equalDistribution,
      bool ignoreAction = false)
    {
      // Each type gets its own wrapper and only some use the extra flags: grow reaches Label and
      // TextButton, ignoreAction only Label, equalDistribution only ImageButton. The `as` cast
      // gives null when the definition's class does not match its Type, and unknown types return
      // null.
      switch (definition.Type)
      {
        case LayoutControlType.Label:
          return new LayoutLabel(definition as LayoutLabelDefinition, parentGravity, parentOrientation, spacing, grow, ignoreAction);

        case LayoutControlType.BadgeLabel:
          return new LayoutBadgeLabel(definition as LayoutBadgeLabelDefinition, parentGravity, spacing);

        case LayoutControlType.Switch:
          return new LayoutSwitch(definition as LayoutSwitchDefinition, parentGravity, spacing);

        case LayoutControlType.Checkbox:
          return new LayoutCheckbox(definition as LayoutCheckboxDefinition, parentGravity, spacing);

        case LayoutControlType.ImageButton:
          return new LayoutImageButton(definition as LayoutImageButtonDefinition, parentGravity, spacing, equalDistribution);

        case LayoutControlType.TextButton:
          return new LayoutTextButton(definition as LayoutTextButtonDefinition, parentGravity, spacing, grow: grow);

        case LayoutControlType.Textbox:
          return new LayoutTextbox(definition as LayoutTextboxDefinition, parentGravity, spacing);

        case LayoutControlType.Picker:
          return new LayoutPicker(definition as LayoutPickerDefinition, parentGravity, spacing);

        case LayoutControlType.DatePicker:
          return new LayoutDatePicker(definition as LayoutDatePickerDefinition, parentGravity, spacing);

        case LayoutControlType.TimePicker:
          return new LayoutTimePicker(definition as LayoutTimePickerDefinition, parentGravity, spacing);

        case LayoutControlType.Hyperlink:
          return new LayoutHyperlink(definition as LayoutHyperlinkDefinition, parentGravity, spacing);

        case LayoutControlType.Signature:
          return new LayoutSignature(definition as LayoutSignatureDefinition, parentGravity, spacing);

        case LayoutControlType.ButtonGrid:
          return new LayoutButtonGrid(definition as LayoutButtonGridDefinition, parentGravity, spacing);

        case LayoutControlType.List:
          return new LayoutList(definition as LayoutListDefinition, parentGravity);

        case LayoutControlType.HorizontalList:
          return new LayoutHorizontalList(definition as LayoutHorizontalListDefinition, parentGravity);

        case LayoutControlType.SwipePanel:
          return new LayoutSwipePanel(definition as LayoutSwipePanelDefinition, parentGravity);

        case LayoutControlType.Map:
          return new LayoutMap(definition as LayoutMapDefinition, parentGravity);

        case LayoutControlType.Image:
          return new LayoutImage(definition as LayoutImageDefinition, parentGravity, spacing);

        case LayoutControlType.ScanView:
          return new LayoutScanView(definition as LayoutScanViewDefinition, parentGravity);

        default:
          return null;
      }
    }

    /// <summary>
    /// Creates the layout stacks.
    /// </summary>
    /// <param name="current">The root stackable.</param>
    /// <param name="parent">The parent view.</param>
    /// <param name="context">The context.</param>
    /// <param name="viewHolder">The view holder.</param>
    /// <param name="model">The view model.</param>
    /// <param name="data">The bound data.</param>
    public static View CreateLayoutStacks(
     this IStackable current,
     View parent,
     Context context,
     LayoutViewHolder viewHolder,
     DynamicFormViewModelShared model = null,
     JToken data = null,
     bool ignoreGrow = false)
    {
      // Saved because building a container overwrites the shared gravity; restoring it after the
      // children keeps later siblings aligned to their own parent.
      var previousGravity = _parentGravity;
      var currentView = current.CreateInstance(parent, context, viewHolder, model, data, ignoreGrow);
      var stack = current as Container;

      if (stack != null)
      {
        var currentLayout = currentView as LinearLayout;
        if (currentLayout != null)
        {
          foreach (var subControl in stack.Contents)
          {
            // Recursion adds each child to currentLayout, so the tree is built depth first in
            // Contents order.
            subControl.CreateLayoutStacks(currentLayout, context, viewHolder, model, data, ignoreGrow);
          }
        }

        _parentGravity = previousGravity;
        // Pops the entry that CreateInstance pushed for this container; only containers push, so
        // only containers pop.
        _containers.RemoveAt(_containers.Count - 1);
      }

      if (parent is LinearLayout viewParentLayout)
      {
        // A growing list container in a vertical parent is wrapped in an outer horizontal layout
        // tagged "GrowOuter". Its children must go into the real stack, which is the wrapper's
        // first child.
        if (viewParentLayout.Tag != null && viewParentLayout.Tag.ToString().Contains("GrowOuter"))
        {
          viewParentLayout = viewParentLayout.GetChildAt(0) as LinearLayout;
        }

        viewParentLayout.AddView(currentView);
      }

      // A background is drawn only when BackgroundColor is set. A missing BorderColor gives a
      // transparent stroke.
      if (current is Container container && !string.IsNullOrEmpty(container.BackgroundColor))
      {
        Color backgroundColor = Color.ParseColor(container.BackgroundColor);
        Color borderColor = string.IsNullOrEmpty(container.BorderColor) ? Color.Transparent : Color.ParseColor(container.BorderColor);

        GradientDrawable gradientDrawable = new GradientDrawable();
        gradientDrawable.SetShape(ShapeType.Rectangle);
        gradientDrawable.SetColor(backgroundColor);
        gradientDrawable.SetStroke(container.BorderWidth, borderColor);
        // A radius of zero or less falls back to 10.
        gradientDrawable.SetCornerRadius(container.BorderCornerRadius > 0 ? container.BorderCornerRadius : 10);

        currentView.Background = gradientDrawable;
      }

      return currentView;
    }

    /// <summary>
    /// Creates an instance of very particular Android control at a particular hierarchy level.
    /// </summary>
    /// <param name="current">The stackable to visit.</param>
    /// <param name="parent">The parent.</param>
    /// <param name="context">The context.</param>
    /// <param name="viewHolder">The view holder.</param>
    /// <param name="model">The view model.</param>
    /// <param name="data">The bound data.</param>
    public static View CreateInstance(
      this IStackable current,
      View parent,
      Context context,
      LayoutViewHolder viewHolder,
      DynamicFormViewModelShared model,
      JToken data,
      bool ignoreGrow = false)
    {
      // Check for a container type first
      if (current is Container container)
      {
        // Default is wrap/wrap, which is kept for horizontal list rows and for distributions other
        // than Fill.
        var parentLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        LinearLayout stackContainer = null;

        if (viewHolder != null && viewHolder.IsHorizontalList)
        {
          parentLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        }
        else if (container is LayoutListContainer listContainer && listContainer.Grow)
        {
          // Zero width with weight 1 makes the stack take the leftover width of a horizontal
          // parent.
          parentLayoutParams = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1);

          var parentLayout = parent as LinearLayout;
          // In a vertical parent the weight would act on height, so a full-width horizontal
          // wrapper is added for the weight to work across.
          if (parentLayout != null && parentLayout.Orientation == Orientation.Vertical)
          {
            stackContainer = new LinearLayout(context)
            {
              LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
              Orientation = Orientation.Horizontal,
              Tag = container.Name + "GrowOuter",
              TransitionName = container.Name + "GrowOuter",
            };
          }
        }
        else
        {
          if (container.Distribution == StackDistribution.Fill)
          {
            parentLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
          }
          else if (container.Distribution == StackDistribution.Natural)
          {
            parentLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
          }
        }

        // Add margins
        if (container.Margins != null)
        {
          parentLayoutParams.SetMargins(container.Margins.Leading, container.Margins.Top, container.Margins.Trailing, container.Margins.Bottom);
        }
        // Cascade margins to each stack if stack doesn't specify any margins
        else if (_containers.LastOrDefault() != null)
        {
          var convertedSpacing = context.ConvertToPixels(_containers.LastOrDefault().Spacing);
          if (convertedSpacing != 0)
          {
            convertedSpacing /= 2;

            parentLayoutParams.SetMargins(convertedSpacing, convertedSpacing, convertedSpacing, convertedSpacing);
          }
        }

        // Set here and left in place for this container's controls; CreateLayoutStacks restores
        // the previous value afterwards.
        _parentGravity = LayoutControlHelper.GetAlignment(container.Alignment);
        parentLayoutParams.Gravity = _parentGravity;

        var newStack = new LinearLayout(context)
        {
          LayoutParameters = parentLayoutParams,
          Orientation = container.Orientation == StackOrientation.Horizontal ? Orientation.Horizontal : Orientation.Vertical,
          Tag = container.Name,
          TransitionName = container.Name,
        };

        if (stackContainer != null)
        {
          stackContainer.AddView(newStack);
        }

        var containerInfo = new ContainerInfo
        {
          Stack = stackContainer ?? newStack,
          VisibilityCondition = (container as LayoutListContainer)?.VisibilityCondition,
          Spacing = (int)(container.Spacing / 2)
        };

        // Container visibility is judged against the model's property bag, not row data.
        containerInfo.SetContainerVisibilityState(model.PropertyBag);

        _containers.Add(containerInfo);
        return stackContainer ?? newStack;
      }

      var pl = parent as LinearLayout;
      var currentGravity = _parentGravity;

      // Check for a control type
      var stackedControl = current as StackedControl;
      if (stackedControl != null)
      {
        var alignableControl = stackedControl.ControlDefinition as IAlignmentControl;
        if (alignableControl != null)
        {
          // For trailing alignment, a zero-size view with weight 1 soaks up free space and pushes
          // later controls to the end. The tag lookup keeps it to one per parent.
          if (alignableControl.Alignment == LayoutAlignment.Trailing && pl.FindViewWithTag("dummyView") == null)
          {
            var dummyView = new View(context)
            {
              LayoutParameters = new LinearLayout.LayoutParams(0, 0, 1),
              Tag = "dummyView"
            };
            pl.AddView(dummyView);
          }
        }

        // Grow is passed only when the control asks for it and the caller did not set ignoreGrow.
        return CreateView(context, stackedControl.ControlDefinition, viewHolder, model, data, stackedControl.Name, stackedControl.Grow && !ignoreGrow, currentGravity, pl);
      }

      return default;
    }

    /// <summary>
    /// Creates an Android control associated to a particular LayoutControlDefinition;
    /// </summary>
    private static View CreateView(
      Context context,
      LayoutControlDefinition definition,
      LayoutViewHolder viewHolder,
      DynamicFormViewModelShared model,
      JToken data,
      string controlName,
      bool isGrow,
      GravityFlags parentGravity,
      LinearLayout layout)
    {
      // The spacing comes from the innermost container and is already halved; it is passed on
      // without pixel conversion.
      var spacing = _containers.LastOrDefault().Spacing;

      // Create the mapping layout wrapping context
      var controlLayout = Create(context,
                                 definition,
                                 model,
                                 parentGravity,
                                 layout?.Orientation ?? Orientation.Horizontal,
                                 spacing,
                                 isGrow,
                                 false,
                                 true);

      // Row data is bound only as a JObject; other token kinds arrive as null.
      if (data != null && controlLayout != null)
      {
        controlLayout.SetHostObject(data as JObject);
      }

      View view = controlLayout?.Create(context);

      if (controlLayout is LayoutMap mapControlLayout)
      {
        ((MapViewHolder)viewHolder).Map = mapControlLayout.MapViewMain;
      }

      // Views are grouped by metadata property, so several controls bound to one property all end
      // up in the same list.
      if (!string.IsNullOrEmpty(definition.MetadataProperty))
      {
        if (viewHolder.ControlsByProperty.ContainsKey(definition.MetadataProperty))
        {
          viewHolder.ControlsByProperty[definition.MetadataProperty].Add(view);
        }
        else
        {
          viewHolder.ControlsByProperty[definition.MetadataProperty] = new List<View> { view };
        }
      }

      // Set active state of control
      if (controlLayout != null)
      {
        // Conditions read the row data when it is given, otherwise the model's property bag.
        var cvss = data == null ? (IConditionValueSelector)model.PropertyBag : new JObjectConditionValueSelector(data);
        // When the visibility check reports false, the view is hidden with Gone.
        if (!controlLayout.SetControlVisbilityState(cvss, ViewStates.Gone, view))
          view.Visibility = ViewStates.Gone;

        // Hook up Control data bindings
        controlLayout.Hook();
      }

      return view;
    }

    /// <summary>
    /// Returns true if any direct control or StackContainer grows, otherwise recurses into each
    /// nested StackContainer; only containers are descended into.
    /// </summary>
    private static bool AnyGrow(Container sc)
    {
      if (sc.Contents.Any(c =>
      {
        var control = c as StackedControl;
        return control != null && control.Grow;
      }))
      {
        return true;
      }

      if (sc.Contents.Any(c =>
      {
        var stack = c as StackContainer;
        return stack != null && stack.Grow;
      }))
      {
        return true;
      }

      foreach (var child in sc.Contents.Where(c => c is StackContainer))
      {
        if (AnyGrow(child as StackContainer))
        {
          return true;
        }
      }

      return false;
    }
  }
}
