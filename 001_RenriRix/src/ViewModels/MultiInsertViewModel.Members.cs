using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RenriRix.Data;

namespace RenriRix.ViewModels;

public partial class MultiInsertViewModel
{
    private List<MultiInsertProduct> products;

    private DateTime startTime;

    private CancellationTokenSource _CancelSource;

    /// <summary>
    /// A new list starts the clock of the remaining time estimate.
    /// </summary>
    private List<MultiInsertProduct> _Products
    {
        get => products;
        set
        {
            products = value;
            startTime = DateTime.Now;
        }
    }

    private int FinishedCount => Products?.Count(p => p.IsFinished) ?? 0;

    /// <summary>
    /// Finished products of all, from 0 to 1.
    /// </summary>
    public double Percentage => TotalCount == 0 ? 0d : (double)FinishedCount / TotalCount;

    /// <summary>
    /// The time the finished products took, spread over the ones left; zero before the first is finished.
    /// </summary>
    public TimeSpan RemainingTimeEstimate => FinishedCount == 0
        ? TimeSpan.Zero
        : TimeSpan.FromTicks((DateTime.Now - startTime).Ticks / FinishedCount * (TotalCount - FinishedCount));

    public RelayCommand AbortCommand { get; }

    public RelayCommand DoneCommand { get; }
}
