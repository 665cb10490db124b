/*
 * Tracks a multi-product download-and-insert run for its progress page. The counts are derived
 * from Products on each read, and the visibilities swap Abort for Done once Percentage reaches 1.
 * Setting Products enables periodic refresh and starts a background poll that disables it once no
 * product is unfinished. Cancellation uses a lazily created CancellationTokenSource that is
 * replaced after it has been cancelled, so a CancelToken read after a cancel belongs to a fresh
 * source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using RenriRix.Data;
using RenriRix.Delegates;
using RenriRix.Enums;
using RenriRix.Handlers;
using RenriRix.Utils;

namespace RenriRix.ViewModels;

public partial class MultiInsertViewModel : ViewModelBase
{
    public static string TotalCountLabel => Resources.LabelTotal;

    public static string DownloadedCountLabel => Resources.LabelDownloaded;

    public static string InsertedCountLabel => Resources.LabelInserted;

    /// <summary>
    /// The run counts as complete at a Percentage of 1 or more, that is 100%.
    /// </summary>
    private bool InsertCompleted => Percentage >= 1d;

    public Visibility AbortButtonVisibility =>
        InsertCompleted ? Visibility.Collapsed : Visibility.Visible;

    public Visibility DoneButtonVisibility =>
        !InsertCompleted ? Visibility.Collapsed : Visibility.Visible;

    /// <summary>
    /// The warning symbol shows only when there is a warning text and the run is done. Hidden keeps
    /// its layout space, unlike Collapsed.
    /// </summary>
    public Visibility WarningSymbolVisibility => string.IsNullOrEmpty(WarningTooltip)
        ? Visibility.Hidden
        : DoneButtonVisibility;

    /// <summary>
    /// Shown only for a positive estimate while the run is still going; a zero or negative estimate
    /// hides it.
    /// </summary>
    public Visibility RemainingTimeVisibility =>
        RemainingTimeEstimate.Ticks <= 0 ? Visibility.Hidden : AbortButtonVisibility;

    public string WarningTooltip
    {
        get
        {
            if(Products == null || Products.Count == 0)
            {
                return null;
            }

            var fails = FailedCount;

            // For example, 2 failed products out of 10 gives "…: 2 / 10"; no failures gives no
            // tooltip at all.
            return fails == 0
                ? null
                : $"{Resources.LabelProductsFailedOrCancelled}: {fails} / {TotalCount}";
        }
    }

    public string InsertCountTooltip => $"{Resources.LabelProductsInserted?.TrimEnd(' ', ':')}: {InsertCount} / {TotalCount}";

    public string DownloadCountTooltip => $"{Resources.LabelDownloaded?.TrimEnd(' ', ':')}: {DownloadCount} / {TotalCount}";

    public string TotalCountTooltip => $"{Resources.LabelTotal?.TrimEnd(' ', ':')}: {TotalCount}";

    public static string TitleText => Resources.DownloadsTitle;

    public static string AbortButtonText => Resources.LabelAbort;

    public static string DoneButtonText => Resources.LabelDone;

    public List<MultiInsertProduct> Products
    {
        get => _Products;

        set
        {
            _Products = value;
            // Refresh is enabled only for a non-empty list; null or empty disables it.
            EnablePeriodicalRefresh = value != null && value.Count > 0;

            if(value != null)
            {
                // Polls every 5 seconds on a thread-pool thread. Products is re-read on each pass,
                // so setting it to null or to a list with no unfinished products ends the loop. An
                // empty list turns refresh off almost at once.
                Task.Run(() =>
                {
                    while(Products?.Exists(p => !p.IsFinished) ?? false)
                    {
                        Task.Delay(5000).Wait();
                    }

                    EnablePeriodicalRefresh = false;
                });
            }
        }
    }

    public string RemainingTimeInfo =>
        Resources.LabelRemainingTimeEstimate?.TrimEnd(' ', ':') + ": " + RemainingTimeEstimateStr;

    public string RemainingTimeEstimateStr => RemainingTimeEstimate.ToString(@"hh\:mm\:ss");

    public string FractionsStr => $"{InsertCount}/{DownloadCount}/{TotalCount}";

    /// <summary>
    /// The cast truncates, so a Percentage of 0.999 shows as 99% and only exactly 1 shows as 100%.
    /// </summary>
    public string PercentageStr => $"{(int)(Percentage * 100)}%";

    public int TotalCount => Products?.Count ?? 0;

    public int DownloadCount => Products?.Count(p => p.IsDownloaded) ?? 0;

    public int InsertCount => Products?.Count(p => p.IsInserted) ?? 0;

    public int FailedCount => Products?.Count(p => p.HasFailed) ?? 0;

    public MultiInsertViewModel(Dispatcher dispatcher) : base(dispatcher)
    {
        AbortCommand = new RelayCommand(AbortCanExecute, AbortExecute);
        DoneCommand = new RelayCommand(DoneCanExecute, DoneExecute);
    }

    private CancellationTokenSource CancelSource
    {
        get
        {
            // A new source is created when none exists yet or the current one has already been
            // cancelled.
            if(_CancelSource == null || _CancelSource.IsCancellationRequested)
            {
                _CancelSource = new CancellationTokenSource();
            }

            return _CancelSource;
        }
    }

    public CancellationToken CancelToken => CancelSource.Token;

    /// <summary>
    /// Reads the backing field directly so that checking does not create a source as a side effect.
    /// </summary>
    internal bool CanCancel => _CancelSource != null && !_CancelSource.IsCancellationRequested;

    internal bool Cancel()
    {
        if(!CanCancel) return false;

        // CanCancel has just confirmed a live, uncancelled source, so the getter returns that same
        // instance.
        CancelSource?.Cancel();
        return true;
    }

    private void AbortExecute(object parameter)
    {
        try
        {
            // If the current source is already cancelled, the getter first creates a new source,
            // and that new one is cancelled.
            CancelSource.Cancel();
        }
        catch(Exception e)
        {
            ErrorHandler.HandleError(e, true, MessageViewMethod.DefaultForLevel);
        }
    }

    private bool AbortCanExecute(object parameter)
    {
        return !InsertCompleted;
    }

    private void DoneExecute(object parameter)
    {
        // CanExecute always allows Done, so this guard is what keeps it from acting before the run
        // is complete.
        if(!InsertCompleted)
            return;
        try
        {
            WindowManager.Instance.CloseOrHide();
        }
        catch(Exception e)
        {
            ErrorHandler.HandleError(e, true, MessageViewMethod.DefaultForLevel);
        }
    }

    private bool DoneCanExecute(object parameter)
    {
        return true;
    }

    static MultiInsertViewModel()
    {
        // Sets the refresh interval for all instances to 10 milliseconds.
        RefreshIntervalInMilliseconds = 10;
    }
}
