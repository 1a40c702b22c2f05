/*
 * Code-behind for a Border whose inner grid is resized with splitters, and which keeps the bound
 * TextVocalCircuit's PersonalAttributes tidy after each drag. When the inner grid loads, it
 * captures that grid and the DataContext and subscribes to the static
 * GridLengthConverter.BackConverted event. It answers that event by turning a pixel height into a
 * fraction of the grid's height minus some of its odd-indexed rows. Unloading removes the
 * subscription again. Each DragCompleted handler rounds its group of weights to two decimals and,
 * for groups measured against 1, pushes the rounding remainder into one member so the stored
 * weights add to exactly 1.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CytaVan.Editor.Adapters;
using CytaVan.Editor.Converters;
using System.Windows.Controls.Primitives;

namespace CytaVan.Editor.UIs.Fragments.VoiceEditor
{
  /// <summary>
  /// CorrelationDiagram.xaml の相互作用ロジック
  /// </summary>
  public partial class CorrelationDiagram : Border
  {
    /// <summary>
    /// Bound voice whose PersonalAttributes the drag handlers rewrite. It is null until
    /// GraphGrid_Loaded runs, or when the DataContext is some other type. BackConvertedEventHandler
    /// checks for null, but the drag handlers dereference it directly and rely on Loaded having set
    /// it.
    /// </summary>
    TextVocalCircuit textVocalCircuit;
    /// <summary>
    /// Grid captured at load time; its row heights feed the ratio in BackConvertedEventHandler, and
    /// its Unloaded event is detached through this reference.
    /// </summary>
    Grid graphGrid;

    public CorrelationDiagram()
    {
      InitializeComponent();
    }

    private void GraphGrid_Loaded(object sender, RoutedEventArgs e)
    {
      var grid = sender as Grid;
      this.graphGrid = grid;
      // The DataContext is read only here, at load time, so a later DataContext change is not
      // picked up until the grid loads again.
      textVocalCircuit = this.DataContext as TextVocalCircuit;

      // The event is static, so its delegate list keeps this control reachable and callable; the
      // matching removal in graphGrid_Unloaded is what ends that, and each subscription here must
      // stay paired with it.
      CytaVan.Editor.Converters.GridLengthConverter.BackConverted += BackConvertedEventHandler;
      grid.Unloaded += graphGrid_Unloaded;
    }

    void graphGrid_Unloaded(object sender, RoutedEventArgs e)
    {
      // Removing both handlers lets a later Loaded subscribe afresh without stacking a second copy
      // on the static event.
      CytaVan.Editor.Converters.GridLengthConverter.BackConverted -= BackConvertedEventHandler;
      graphGrid.Unloaded -= graphGrid_Unloaded;
    }

    /// <summary>
    /// Answers a back-conversion with e.Height as a fraction of the grid's free height:
    /// ActualHeight minus the ActualHeight of rows 1, 3, 5 and so on, with e.Partition selecting
    /// how many (one row for 2, five rows for 6). Example: ActualHeight 320, Partition 3, rows 1
    /// and 3 each 10 high, so collapsedHeight is 300 and an e.Height of 150 returns 0.5.
    /// </summary>
    double BackConvertedEventHandler(object sender, CytaVan.Editor.Converters.GridLengthConverter.ConvertEventArgs e)
    {
      // Before GraphGrid_Loaded, or with a DataContext that is not a TextVocalCircuit, the handler
      // answers 0 instead of measuring.
      if (this.textVocalCircuit != null && this.graphGrid != null)
      {
        double collapsedHeight = 0.0;
        // The Partition tests are mutually exclusive, so at most one branch sets collapsedHeight;
        // Partition n subtracts rows 1 through 2n-3.
        if (e.Partition == 2 && this.graphGrid.RowDefinitions[1] != null)
        {
          collapsedHeight = this.graphGrid.ActualHeight - this.graphGrid.RowDefinitions[1].ActualHeight;
        }
        if (e.Partition == 3 && this.graphGrid.RowDefinitions[1] != null && this.graphGrid.RowDefinitions[3] != null)
        {
          collapsedHeight = this.graphGrid.ActualHeight - this.graphGrid.RowDefinitions[1].ActualHeight - this.graphGrid.RowDefinitions[3].ActualHeight;
        }
        if (e.Partition == 4 && this.graphGrid.RowDefinitions[1] != null && this.graphGrid.RowDefinitions[3] != null && this.graphGrid.RowDefinitions[5] != null)
        {
          collapsedHeight = this.graphGrid.ActualHeight
            - this.graphGrid.RowDefinitions[1].ActualHeight
            - this.graphGrid.RowDefinitions[3].ActualHeight
            - this.graphGrid.RowDefinitions[5].ActualHeight;
        }
        if (e.Partition == 5 && this.graphGrid.RowDefinitions[1] != null && this.graphGrid.RowDefinitions[3] != null && this.graphGrid.RowDefinitions[5] != null && this.graphGrid.RowDefinitions[7] != null)
        {
          collapsedHeight = this.graphGrid.ActualHeight
            - this.graphGrid.RowDefinitions[1].ActualHeight
            - this.graphGrid.RowDefinitions[3].ActualHeight
            - this.graphGrid.RowDefinitions[5].ActualHeight
            - this.graphGrid.RowDefinitions[7].ActualHeight;
        }
        if (e.Partition == 6 && this.graphGrid.RowDefinitions[1] != null && this.graphGrid.RowDefinitions[3] != null && this.graphGrid.RowDefinitions[5] != null && this.graphGrid.RowDefinitions[7] != null && this.graphGrid.RowDefinitions[9] != null)
        {
          collapsedHeight = this.graphGrid.ActualHeight
            - this.graphGrid.RowDefinitions[1].ActualHeight
            - this.graphGrid.RowDefinitions[3].ActualHeight
            - this.graphGrid.RowDefinitions[5].ActualHeight
            - this.graphGrid.RowDefinitions[7].ActualHeight
            - this.graphGrid.RowDefinitions[9].ActualHeight;
        }

        // For a Partition outside 2 through 6, collapsedHeight is still 0.0, and double division
        // by zero yields Infinity or NaN rather than an exception.
        return e.Height / collapsedHeight;
      }
      else
      {
        return 0;
      }
    }

    /// <summary>
    /// Normalizes the four-weight group after the A splitter is released. Each weight is rounded to
    /// two places in decimal, where hundredths are exact. The shortfall or excess against 1 is
    /// added to the first of fine, normal, angry and sad that is positive and large enough not to
    /// drop below zero. Example: 0.333, 0.333, 0.333 and 0 round to 0.33 each, aStatus is 0.01, and
    /// fine becomes 0.34, so the four sum to 1.
    /// </summary>
    private void GridSplitterA_DragCompleted(object sender, DragCompletedEventArgs e)
    {
      // The (decimal) cast throws OverflowException if a Value is NaN, infinite or beyond the
      // decimal range.
      decimal aFine = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["fine"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aNormal = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["normal"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aAngry = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["angry"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aSad = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["sad"].Value, 2, MidpointRounding.AwayFromZero);
      // aStatus is the rounding residue: positive when the rounded weights total under 1, negative
      // when they total over 1.
      decimal aStatus = (decimal)1 - aFine - aNormal - aAngry - aSad;
      if (aStatus != decimal.Zero)
      {
        // aFine >= -aStatus keeps the adjusted weight non-negative; with an excess of 0.02, a
        // weight of 0.01 is skipped and the next candidate is tried. If no weight qualifies, the
        // rounded values are written back without the residue.
        if (aFine > decimal.Zero && aFine >= -aStatus)
        {
          aFine = aFine + aStatus;
        }
        else if (aNormal > decimal.Zero && aNormal >= -aStatus)
        {
          aNormal = aNormal + aStatus;
        }
        else if (aAngry > decimal.Zero && aAngry >= -aStatus)
        {
          aAngry = aAngry + aStatus;
        }
        else if (aSad > decimal.Zero && aSad >= -aStatus)
        {
          aSad = aSad + aStatus;
        }
      }
      // The rounded decimals convert back to double for storage; the next drag rounds them again,
      // so small binary error from this cast does not build up.
      this.textVocalCircuit.PersonalAttributes["fine"].Value = (double)aFine;
      this.textVocalCircuit.PersonalAttributes["normal"].Value = (double)aNormal;
      this.textVocalCircuit.PersonalAttributes["angry"].Value = (double)aAngry;
      this.textVocalCircuit.PersonalAttributes["sad"].Value = (double)aSad;
    }

    /// <summary>
    /// The B pair is only rounded to two places, away from zero, and no residue is redistributed,
    /// so cool and bashful are not forced to sum to 1.
    /// </summary>
    private void GridSplitterB_DragCompleted(object sender, DragCompletedEventArgs e)
    {
      this.textVocalCircuit.PersonalAttributes["cool"].Value = Math.Round(this.textVocalCircuit.PersonalAttributes["cool"].Value, 2, MidpointRounding.AwayFromZero);
      this.textVocalCircuit.PersonalAttributes["bashful"].Value = Math.Round(this.textVocalCircuit.PersonalAttributes["bashful"].Value, 2, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Same rounding and residue scheme as the A group, over cheerful, ordinary and depression,
    /// tried in that order. Example: 0.6, 0.25 and 0.16 sum to 1.01, so aStatus is -0.01 and
    /// cheerful becomes 0.59.
    /// </summary>
    private void GridSplitterC_DragCompleted(object sender, DragCompletedEventArgs e)
    {
      decimal aCheerful = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["cheerful"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aOrdinary = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["ordinary"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aDepression = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["depression"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aStatus = (decimal)1 - aCheerful - aOrdinary - aDepression;
      if (aStatus != decimal.Zero)
      {
        if (aCheerful > decimal.Zero && aCheerful >= -aStatus)
        {
          aCheerful = aCheerful + aStatus;
        }
        else if (aOrdinary > decimal.Zero && aOrdinary >= -aStatus)
        {
          aOrdinary = aOrdinary + aStatus;
        }
        else if (aDepression > decimal.Zero && aDepression >= -aStatus)
        {
          aDepression = aDepression + aStatus;
        }
      }
      this.textVocalCircuit.PersonalAttributes["cheerful"].Value = (double)aCheerful;
      this.textVocalCircuit.PersonalAttributes["ordinary"].Value = (double)aOrdinary;
      this.textVocalCircuit.PersonalAttributes["depression"].Value = (double)aDepression;
    }

    /// <summary>
    /// Four-weight scheme for the ONE group; the residue goes to active first, then mild, irritated
    /// and sorrow.
    /// </summary>
    private void GridSplitterONE_DragCompleted(object sender, DragCompletedEventArgs e)
    {
      decimal aActive = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["active"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aMild = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["mild"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aIrritated = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["irritated"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aSorrow = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["sorrow"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aStatus = (decimal)1 - aActive - aMild - aIrritated - aSorrow;
      if (aStatus != decimal.Zero)
      {
        if (aActive > decimal.Zero && aActive >= -aStatus)
        {
          aActive = aActive + aStatus;
        }
        else if (aMild > decimal.Zero && aMild >= -aStatus)
        {
          aMild = aMild + aStatus;
        }
        else if (aIrritated > decimal.Zero && aIrritated >= -aStatus)
        {
          aIrritated = aIrritated + aStatus;
        }
        else if (aSorrow > decimal.Zero && aSorrow >= -aStatus)
        {
          aSorrow = aSorrow + aStatus;
        }
      }
      this.textVocalCircuit.PersonalAttributes["active"].Value = (double)aActive;
      this.textVocalCircuit.PersonalAttributes["mild"].Value = (double)aMild;
      this.textVocalCircuit.PersonalAttributes["irritated"].Value = (double)aIrritated;
      this.textVocalCircuit.PersonalAttributes["sorrow"].Value = (double)aSorrow;
    }

    /// <summary>
    /// Same four-weight scheme as the A group, applied to the CTV-JPF-FP2 keys in the order Fine,
    /// Normal, Angry, Sad.
    /// </summary>
    private void GridSplitter_CTV_JPF_FP2_DragCompleted(object sender, DragCompletedEventArgs e)
    {
      decimal aFine = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["CTV-JPF-FP2_Fine"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aNormal = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["CTV-JPF-FP2_Normal"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aAngry = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["CTV-JPF-FP2_Angry"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aSad = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["CTV-JPF-FP2_Sad"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aStatus = (decimal)1 - aFine - aNormal - aAngry - aSad;
      if (aStatus != decimal.Zero)
      {
        if (aFine > decimal.Zero && aFine >= -aStatus)
        {
          aFine = aFine + aStatus;
        }
        else if (aNormal > decimal.Zero && aNormal >= -aStatus)
        {
          aNormal = aNormal + aStatus;
        }
        else if (aAngry > decimal.Zero && aAngry >= -aStatus)
        {
          aAngry = aAngry + aStatus;
        }
        else if (aSad > decimal.Zero && aSad >= -aStatus)
        {
          aSad = aSad + aStatus;
        }
      }
      this.textVocalCircuit.PersonalAttributes["CTV-JPF-FP2_Fine"].Value = (double)aFine;
      this.textVocalCircuit.PersonalAttributes["CTV-JPF-FP2_Normal"].Value = (double)aNormal;
      this.textVocalCircuit.PersonalAttributes["CTV-JPF-FP2_Angry"].Value = (double)aAngry;
      this.textVocalCircuit.PersonalAttributes["CTV-JPF-FP2_Sad"].Value = (double)aSad;
    }

    /// <summary>
    /// Three-weight version for the CTV-ENF-R1 keys, in the order HAPPY, NORMAL, SAD. Example: 0,
    /// 0.5 and 0.49 give aStatus 0.01; HAPPY is 0 and is skipped, so NORMAL becomes 0.51.
    /// </summary>
    private void GridSplitter_CTV_ENF_R1_DragCompleted(object sender, DragCompletedEventArgs e)
    {
      decimal aHappy = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["CTV-ENF-R1_HAPPY"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aNormal = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["CTV-ENF-R1_NORMAL"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aSad = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["CTV-ENF-R1_SAD"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aStatus = (decimal)1 - aHappy - aNormal - aSad;
      if (aStatus != decimal.Zero)
      {
        if (aHappy > decimal.Zero && aHappy >= -aStatus)
        {
          aHappy = aHappy + aStatus;
        }
        else if (aNormal > decimal.Zero && aNormal >= -aStatus)
        {
          aNormal = aNormal + aStatus;
        }
        else if (aSad > decimal.Zero && aSad >= -aStatus)
        {
          aSad = aSad + aStatus;
        }
      }
      this.textVocalCircuit.PersonalAttributes["CTV-ENF-R1_HAPPY"].Value = (double)aHappy;
      this.textVocalCircuit.PersonalAttributes["CTV-ENF-R1_NORMAL"].Value = (double)aNormal;
      this.textVocalCircuit.PersonalAttributes["CTV-ENF-R1_SAD"].Value = (double)aSad;
    }

    /// <summary>
    /// Identical to the CTV-ENF-R1 handler but over the CTV-ENM-R1 keys, so a change to the residue
    /// rule has to be made in both.
    /// </summary>
    private void GridSplitter_CTV_ENM_R1_DragCompleted(object sender, DragCompletedEventArgs e)
    {
      decimal aHappy = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["CTV-ENM-R1_HAPPY"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aNormal = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["CTV-ENM-R1_NORMAL"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aSad = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["CTV-ENM-R1_SAD"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aStatus = (decimal)1 - aHappy - aNormal - aSad;
      if (aStatus != decimal.Zero)
      {
        if (aHappy > decimal.Zero && aHappy >= -aStatus)
        {
          aHappy = aHappy + aStatus;
        }
        else if (aNormal > decimal.Zero && aNormal >= -aStatus)
        {
          aNormal = aNormal + aStatus;
        }
        else if (aSad > decimal.Zero && aSad >= -aStatus)
        {
          aSad = aSad + aStatus;
        }
      }
      this.textVocalCircuit.PersonalAttributes["CTV-ENM-R1_HAPPY"].Value = (double)aHappy;
      this.textVocalCircuit.PersonalAttributes["CTV-ENM-R1_NORMAL"].Value = (double)aNormal;
      this.textVocalCircuit.PersonalAttributes["CTV-ENM-R1_SAD"].Value = (double)aSad;
    }

    /// <summary>
    /// Four-component version for CTV-ZHF-VCP1, with Component1 taking the residue first.
    /// </summary>
    private void GridSplitter_CTV_ZHF_VCP1_DragCompleted(object sender, DragCompletedEventArgs e)
    {
      decimal aNature1 = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["CTV-ZHF-VCP1_Component1"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aNature2 = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["CTV-ZHF-VCP1_Component2"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aNature3 = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["CTV-ZHF-VCP1_Component3"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aNature4 = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["CTV-ZHF-VCP1_Component4"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aStatus = (decimal)1 - aNature1 - aNature2 - aNature3 - aNature4;
      if (aStatus != decimal.Zero)
      {
        if (aNature1 > decimal.Zero && aNature1 >= -aStatus)
        {
          aNature1 = aNature1 + aStatus;
        }
        else if (aNature2 > decimal.Zero && aNature2 >= -aStatus)
        {
          aNature2 = aNature2 + aStatus;
        }
        else if (aNature3 > decimal.Zero && aNature3 >= -aStatus)
        {
          aNature3 = aNature3 + aStatus;
        }
        else if (aNature4 > decimal.Zero && aNature4 >= -aStatus)
        {
          aNature4 = aNature4 + aStatus;
        }
      }
      this.textVocalCircuit.PersonalAttributes["CTV-ZHF-VCP1_Component1"].Value = (double)aNature1;
      this.textVocalCircuit.PersonalAttributes["CTV-ZHF-VCP1_Component2"].Value = (double)aNature2;
      this.textVocalCircuit.PersonalAttributes["CTV-ZHF-VCP1_Component3"].Value = (double)aNature3;
      this.textVocalCircuit.PersonalAttributes["CTV-ZHF-VCP1_Component4"].Value = (double)aNature4;
    }
    /// <summary>
    /// Five-weight version for TSTV-00, in the order Happy, Normal, Bashful, Angry, Sad.
    /// </summary>
    private void GridSplitter_TSTV_00_DragCompleted(object sender, DragCompletedEventArgs e)
    {
      decimal aHappy = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["TSTV-00_Happy"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aNormal = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["TSTV-00_Normal"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aBashful = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["TSTV-00_Bashful"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aAngry = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["TSTV-00_Angry"].Value, 2, MidpointRounding.AwayFromZero);
      decimal aSad = Math.Round((decimal)this.textVocalCircuit.PersonalAttributes["TSTV-00_Sad"].Value, 2, MidpointRounding.AwayFromZero);
      // With five rounded weights the residue can reach several hundredths: five weights of 0.205
      // each round to 0.21, aStatus is -0.05, and the whole amount is taken from Happy, leaving
      // 0.16.
      decimal aStatus = (decimal)1 - aHappy - aNormal - aBashful - aAngry - aSad;
      if (aStatus != decimal.Zero)
      {
        if (aHappy > decimal.Zero && aHappy >= -aStatus)
        {
          aHappy = aHappy + aStatus;
        }
        else if (aNormal > decimal.Zero && aNormal >= -aStatus)
        {
          aNormal = aNormal + aStatus;
        }
        else if (aBashful > decimal.Zero && aBashful >= -aStatus)
        {
          aBashful = aBashful + aStatus;
        }
        else if (aAngry > decimal.Zero && aAngry >= -aStatus)
        {
          aAngry = aAngry + aStatus;
        }
        else if (aSad > decimal.Zero && aSad >= -aStatus)
        {
          aSad = aSad + aStatus;
        }
      }
      this.textVocalCircuit.PersonalAttributes["TSTV-00_Happy"].Value = (double)aHappy;
      this.textVocalCircuit.PersonalAttributes["TSTV-00_Normal"].Value = (double)aNormal;
      this.textVocalCircuit.PersonalAttributes["TSTV-00_Bashful"].Value = (double)aBashful;
      this.textVocalCircuit.PersonalAttributes["TSTV-00_Angry"].Value = (double)aAngry;
      this.textVocalCircuit.PersonalAttributes["TSTV-00_Sad"].Value = (double)aSad;
    }
  }
}
