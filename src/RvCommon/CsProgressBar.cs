/*
 * Shows a progress dialog with a main bar and a sub bar. RvProgressBar drives the dialog directly
 * on its own UI thread. RvTreadProgressBar runs the same dialog on a background thread for a
 * worker to update. The wrapper keeps every setting in volatile fields, and each public setter
 * stores its value and, once the form exists, marshals a private Set method onto the dialog thread
 * with Invoke. Show must come first for live updates: it starts the thread and blocks until the
 * form is first activated. A cancel only raises the Canceled flag for the caller to poll, and the
 * dialog stays up until Close or Dispose.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace RvCommon
{
  public partial class RvProgressBar : Form
  {
    //プロパプロパティー  =================================

    //進行状態
    public bool Process => m_bProcess;

    /// <summary>
    /// True between Start and End; End clears it just before closing the form.
    /// </summary>
    private bool m_bProcess;
    //ダイアログ コンストラクタ  =================================

    public RvProgressBar()
    {
      InitializeComponent();
    }
    //********** ファインクション　********* =================================

    //Start //プログレスバー開始
    public void Start(int nMin, int nMax, string sMsg)
    {
      // Start resets the main bar to its minimum, and Update forces a synchronous repaint so the
      // new text and range show even while the calling thread is busy.
      lblMessage.Text = sMsg;
      prgMainBar.Minimum = nMin;
      prgMainBar.Maximum = nMax;
      prgMainBar.Value = nMin;
      m_bProcess = true;
      this.Update();

    }

    //Start //プログレスバー開始
    public void Start(int nMin, int nMax, int nSubMin,int nSubMax, string sMsg)
    {
      // The sub bar is set up before delegating to the main Start, so the single Update there
      // repaints both bars.
      prgSubBar.Minimum = nSubMin;
      prgSubBar.Maximum = nSubMax;
      prgSubBar.Value = nSubMin;
      Start(nMin, nMax, sMsg);
    }

    //プログレスバー終了
    public void End()
    {
      m_bProcess = false;
      Close();
    }

    //プログレスバーの位置変更
    public void SetPos(int nPos, string sMsg = "")
    {
      // An empty message keeps the current label text, and a null one throws on Length; nPos must
      // lie within the bar's Minimum..Maximum or the ProgressBar rejects it.
      if (sMsg.Length > 0) { lblMessage.Text = sMsg; }

      //************ プログレスバーセット ***********
      prgMainBar.Value = nPos;
      this.Update();
    }

    //プログレスバーの位置変更
    public void SetSubPos(int nPos, string sMsg = "")
    {
      if (sMsg.Length > 0) { lblMessage.Text = sMsg; }

      //************ プログレスバーセット ***********
      prgSubBar.Value = nPos;
      this.Update();
    }

    /// <summary>
    /// Cancel ends the dialog through End; when RvTreadProgressBar hosts the form, its Closing
    /// handler vetoes this close and only records the cancel.
    /// </summary>
    private void btnCancel_Click(object sender, EventArgs e)
    {
      End();
    }

    public void HideCancelButton()
    {
      btnCancel.Hide();
    }
  }

  //-------------------------------------------------------
  public partial class RvTreadProgressBar : IDisposable
  {

    //マルチスレッド対策
    private volatile bool m_bCanceled = false;
    /// <summary>
    /// Assigned on the dialog thread in Run and read by the setters on the caller's thread; while
    /// it is null, setters only store values for Run to apply.
    /// </summary>
    private volatile RvProgressBar m_prgForm = null;

    /// <summary>
    /// Signalled on the first Activated event, so Show returns only once the form's window exists
    /// and Invoke can reach it.
    /// </summary>
    private ManualResetEvent m_startEvent = null;



    /// <summary>
    /// Guards against a second Show, because an instance shows its dialog only once.
    /// </summary>
    private bool m_bShowed = false;
    /// <summary>
    /// Set by Close so that form_Closing lets that close through; form_Closing turns any other
    /// close request into a cancel.
    /// </summary>
    private volatile bool m_bClosing = false;

    private Form m_ownerForm = null;

    //プロパティ-

    //タイトル
    private volatile string m_sTitle = "進行状況";
    /// <summary>
    /// When set, Run centres the dialog on this window and passes it as the ShowDialog owner,
    /// overriding the manual placement from the owner form.
    /// </summary>
    public IWin32Window OwnerWindow { get; set; }

    //タイトル
    public string Title
    {
      get { return m_sTitle; }
      set
      {
        m_sTitle = value;
        if (m_prgForm != null) { m_prgForm.Invoke(new MethodInvoker(SetTitle)); }
      }
    }
    //プログレスバーの最小値
    private volatile int m_nMinimum = 0;
    private volatile int m_nMaximum = 100;

    private volatile int m_nSubMinimum = 0;
    private volatile int m_nSubMaximum = 100;

    //プログレスバーの現在の値
    private volatile int m_nValue = 0;
    private volatile int m_nSubValue = 0;

    //メッセージ
    private volatile string m_sMessage = "";

    private Thread m_thread = null;

    //プログレスバーの最小値
    public int Minimum
    {
      get { return m_nMinimum; }
      set
      {
        m_nMinimum = value;
        if (m_prgForm != null) { m_prgForm.Invoke(new MethodInvoker(SetProgressMinimum)); }
      }
    }

    public int SubMinimum
    {
      get { return m_nSubMinimum; }
      set
      {
        m_nSubMinimum = value;
        if (m_prgForm != null) { m_prgForm.Invoke(new MethodInvoker(SetSubProgressMinimum)); }
      }
    }

    //プログレスバーの最大値
    public int Maximum
    {
      get { return m_nMaximum; }
      set
      {
        m_nMaximum = value;
        if (m_prgForm != null) { m_prgForm.Invoke(new MethodInvoker(SetProgressMaximun)); }
      }
    }

    //プログレスバーの最大値
    public int SubMaximum
    {
      get { return m_nSubMaximum; }
      set
      {
        m_nSubMaximum = value;
        if (m_prgForm != null) { m_prgForm.Invoke(new MethodInvoker(SetSubProgressMaximun)); }
      }
    }

    //プログレスバーの現在の値
    public int Value
    {
      get { return m_nValue; }
      set
      {
        m_nValue = value;
        if (m_prgForm != null) { m_prgForm.Invoke(new MethodInvoker(SetProgressValue)); }
      }
    }

    //プログレスバーの現在の値
    public int SubValue
    {
      get { return m_nSubValue; }
      set
      {
        m_nSubValue = value;
        if (m_prgForm != null) { m_prgForm.Invoke(new MethodInvoker(SetProgressSubValue)); }
      }
    }

    //メッセージ
    public string Message
    {
      get { return m_sMessage; }
      set
      {
        m_sMessage = value;
        if (m_prgForm != null) { m_prgForm.Invoke(new MethodInvoker(SetMessage)); }
      }
    }

    //キャンセル
    public bool Canceled => m_bCanceled;

    /// <summary>
    /// Marquee and DispCancel are read only in Run, so changing them after Show has no effect on
    /// the dialog.
    /// </summary>
    private bool m_bMarquee = false;

    public bool Marquee
    {
      get { return m_bMarquee; }
      set { m_bMarquee = value; }
    }

    /// <summary>
    ///cnaceボタンの表示制御フラグ
    /// </summary>
    private bool m_bCancel = true;

    public bool DispCancel
    {
      get { return m_bCancel; }
      set { m_bCancel = value; }
    }


    //ファインクション

    //表示
    public void Show(Form owner)
    {
      // The thread is a background one, so it does not keep the process alive; the caller blocks
      // on WaitOne until form_Activated fires on that thread.
      if (m_bShowed) { throw new Exception("ダイアログは一度表示されています。"); }
      m_bShowed = true;
      m_bCanceled = false;
      m_startEvent = new ManualResetEvent(false);
      m_ownerForm = owner;
      m_thread = new Thread(new ThreadStart(Run));
      m_thread.IsBackground = true;
      m_thread.Start();
      m_startEvent.WaitOne();
    }
    //表示
    public void Show()
    {
      Show(null);
    }
    //表示
    public void Show(IWin32Window winHandle)
    {
      // The handle only becomes OwnerWindow; this.Show(null) binds to Show(Form) because Form is
      // the more specific type, so no owner form is used for manual placement.
      if (winHandle != null) { OwnerWindow = winHandle; }
      this.Show(null);
    }
    private void Run()
    {
      // Runs on the dialog thread: the form is built, wired and configured here, and then
      // ShowDialog runs its modal message loop on this thread.
      m_prgForm = new RvProgressBar();
      m_prgForm.Text = m_sTitle;
      m_prgForm.lblMessage.Text = m_sMessage;
      m_prgForm.btnCancel.Click += new EventHandler(this.Button1_Click);
      m_prgForm.Closing += new System.ComponentModel.CancelEventHandler(form_Closing);
      m_prgForm.Activated += new EventHandler(this.form_Activated);

      m_prgForm.prgMainBar.Minimum = m_nMinimum;
      m_prgForm.prgMainBar.Maximum = m_nMaximum;
      m_prgForm.prgMainBar.Value = m_nValue;

      if (m_ownerForm != null)
      {
        // Manual centring example: an owner with Left 100 and Width 800 and a dialog with Width
        // 440 give Left 100 + (800 - 440) / 2 = 280.
        m_prgForm.StartPosition = FormStartPosition.Manual;

        // CenterParent の判定はシビアすぎて windos7 ではリターンメッセージが
        // 帰ってこないことがあり、例外が発生するおそれがあるのでやめる。
        m_prgForm.Left = m_ownerForm.Left + ((m_ownerForm.Width - m_prgForm.Width) / 2);
        m_prgForm.Top = m_ownerForm.Top + ((m_ownerForm.Height - m_prgForm.Height) / 2);
      }
      if (OwnerWindow != null)
      {
        // OwnerWindow takes precedence: CenterParent replaces the manual start position, and
        // TopMost, which the designer sets to true, is turned off.
        m_prgForm.StartPosition = FormStartPosition.CenterParent;
        m_prgForm.TopMost = false;
      }

      if (m_bMarquee)
      {
        m_prgForm.prgMainBar.Style = ProgressBarStyle.Marquee;
        m_prgForm.prgSubBar.Visible = false;
      }
      else
      {
        m_prgForm.prgMainBar.Style = ProgressBarStyle.Continuous;
        m_prgForm.prgSubBar.Style = ProgressBarStyle.Continuous;
      }


      if (!DispCancel)
      {
        m_prgForm.btnCancel.Visible = DispCancel;
      }
      // Blocks this thread until a close gets past form_Closing, and then disposes the form.
      m_prgForm.ShowDialog(OwnerWindow);
      m_prgForm.Dispose();
    }

    /// <summary>
    /// The Title, Message and range setters apply live once the dialog is shown; DispCancel only
    /// matters when it is set before Show.
    /// </summary>
    public void SetInfo(string sTitle, string sMsg, int nMin, int nMax, int nVal = 0, bool isCancelDisp = true)
    {
      this.Title = sTitle;
      this.Message = sMsg;
      this.SetRange(nMin, nMax, nVal);
      this.DispCancel = isCancelDisp;

    }

    public void SetInfo(string sTitle, string sMsg, int nMin, int nMax, int nSubMin, int nSubMax, int nVal = 0, int nSubVal = 0)
    {
      // Calls the other SetInfo without its last argument, so DispCancel is reset to its default
      // of true.
      this.SetInfo(sTitle, sMsg, nMin, nMax, nVal);
      this.SetSubRange(nSubMin, nSubMax, nSubVal);

    }

    /// <summary>
    /// You can change message and set pos
    /// </summary>
    /// <param name="sMsg"></param>
    /// <param name="nVal"></param>
    public void SetPos(string sMsg, int nVal)
    {
      this.Message = sMsg;
      this.SetPos(nVal);
    }

    //パーセントセット
    public void SetPos(int nVal)
    {
      this.Value = nVal;
    }

    //パーセントセット
    public void SetSubPos(int nVal)
    {
      this.SubValue = nVal;
    }

    /// <summary>
    /// set range by int
    /// </summary>
    /// <param name="nMin"></param>
    /// <param name="nMax"></param>
    /// <param name="nVal"></param>
    public void SetRange(int nMin, int nMax, int nVal = 0)
    {
      // Minimum, Maximum and Value are each a separate Invoke in this order, and the bar rejects a
      // Value outside the range in force at that moment.
      this.Minimum = nMin;
      this.Maximum = nMax;
      this.Value = nVal;
    }

    /// <summary>
    /// set subrange with msg
    /// </summary>
    /// <param name="sMsg"></param>
    /// <param name="nSubMin"></param>
    /// <param name="nSubMax"></param>
    /// <param name="nSubVal"></param>
    public void SetSubRange(string sMsg, int nSubMin, int nSubMax, int nSubVal = 0)
    {
      Message = sMsg;
      SetSubRange(nSubMin, nSubMax, nSubVal);
    }

    /// <summary>
    /// set only sub range
    /// </summary>
    /// <param name="nSubMin"></param>
    /// <param name="nSubMax"></param>
    /// <param name="nSubVal"></param>
    public void SetSubRange(int nSubMin, int nSubMax, int nSubVal = 0)
    {
      SubMinimum = nSubMin;
      SubMaximum = nSubMax;
      this.SetSubPos(nSubVal);
    }
    //Increment progress bar.
    public void Step()
    {
      // Value++ reads the property and then writes it back, so each step costs one Invoke.
      Value++;
    }

    //Increment sup progress bar.
    public void SubStep()
    {
      // Wraps around: with SubMinimum 0 and SubMaximum 10, the values run 0, 1, …, 10 and then
      // back to 0.
      if (SubValue < SubMaximum)
      {
        SubValue++;
      }
      else
      {
        SubValue = SubMinimum;
      }
    }

    private System.Threading.Timer m_timer;
    private int m_nOrgSubValue;
    private int m_nOrgSubMaximum;

    /// <summary>
    /// ダミーのプログレスバーを表示する
    /// </summary>
    public void StartDummySubProgress()
    {
      // Stopping any running timer first also restores the saved sub value and maximum before they
      // are saved again.
      StopDummySubProgress();

      m_nOrgSubValue = this.SubValue;
      m_nOrgSubMaximum = this.SubMaximum;

      this.SubMaximum = 10;
      TimerCallback callback = new TimerCallback(SubStep);
      // The first tick is immediate and then SubStep runs every 100 ms on a thread-pool thread;
      // with a maximum of 10, a full cycle of 11 values takes about 1.1 s.
      m_timer = new System.Threading.Timer(callback, null, 0, 100);
    }

    /// <summary>
    /// ダミーのプログレスバーを終了する
    /// </summary>
    public void StopDummySubProgress()
    {
      if (m_timer != null)
      {
        m_timer.Dispose();
        m_timer = null;

        // The value drops to 0 before the saved maximum returns, so the bar's value is not left
        // above a smaller restored maximum.
        this.SubValue = 0;
        this.SubMaximum = m_nOrgSubMaximum;
        this.SubValue = m_nOrgSubValue;
      }
    }
    public void SubStep(object o)
    {
      SubStep();
    }

    //プログレスバー終焉
    public void Close()
    {
      try
      {
        // The dummy timer stops first, so its ticks no longer post updates to the form.
        if (m_timer != null)
        {
          m_timer.Dispose();
          m_timer = null;
        }

        // m_bClosing is set before the Invoke so form_Closing lets this close through. A failure,
        // such as m_prgForm still being null because Show was never called, is reported through
        // RvMessageBox.Error rather than thrown.
        m_bClosing = true;
        m_prgForm.Invoke(new MethodInvoker(m_prgForm.Close));
      }
      catch (Exception ex)
      {
        RvMessageBox.Error("プログレスバー終了処理で例外エラーが発生しました。" + ex.Message);
      }
    }

    //リソース開放
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // A shown bar that was not closed is closed with its disposal.
        if (m_bShowed && !m_bClosing) { Close(); }
        // Close already disposes the timer; this line covers a bar that was never shown or was
        // already closed.
        if (m_timer != null) { m_timer.Dispose(); m_timer = null; }
        if (m_startEvent != null) { m_startEvent.Close(); m_startEvent = null; }
      }
    }




    private void SetProgressValue()
    {
      if (m_prgForm != null && !m_prgForm.IsDisposed)
      {
        // Writes one step past the target and then the target itself. At the maximum only the
        // final write happens, because a Value above Maximum would throw. Example with Maximum
        // 100: the value 40 is written as 41 and then 40, while 100 is written once.
        if (m_nValue < m_nMaximum)
        {
          m_prgForm.prgMainBar.Value = m_nValue + 1;
        }
        m_prgForm.prgMainBar.Value = m_nValue;
      }
    }

    private void SetProgressSubValue()
    {
      if (m_prgForm != null && !m_prgForm.IsDisposed)
      {
        // Uses the same two-write pattern as SetProgressValue, applied to the sub bar.
        if (m_nSubValue < m_nSubMaximum)
        {
          m_prgForm.prgSubBar.Value = m_nSubValue + 1;
        }
        m_prgForm.prgSubBar.Value = m_nSubValue;
      }
    }
    private void SetMessage()
    {
      if (m_prgForm != null && !m_prgForm.IsDisposed) { m_prgForm.lblMessage.Text = m_sMessage; }
    }

    private void SetTitle()
    {
      if (m_prgForm != null && !m_prgForm.IsDisposed) { m_prgForm.Text = m_sTitle; }
    }

    private void SetProgressMaximun()
    {
      if (m_prgForm != null && !m_prgForm.IsDisposed) { m_prgForm.prgMainBar.Maximum = m_nMaximum; }
    }

    private void SetProgressMinimum()
    {
      if (m_prgForm != null && !m_prgForm.IsDisposed) { m_prgForm.prgMainBar.Minimum = m_nMinimum; }
    }

    private void SetSubProgressMaximun()
    {
      if (m_prgForm != null && !m_prgForm.IsDisposed) { m_prgForm.prgSubBar.Maximum = m_nSubMaximum; }
    }

    private void SetSubProgressMinimum()
    {
      if (m_prgForm != null && !m_prgForm.IsDisposed) { m_prgForm.prgSubBar.Minimum = m_nSubMinimum; }
    }

    private void Button1_Click(object sender, EventArgs e)
    {
      // Only records the click; the close that follows from the button is vetoed in form_Closing.
      m_bCanceled = true;
    }

    private void form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (!m_bClosing)
      {
        // Vetoes closes from the cancel button, the Esc key or the title bar, and records each one
        // as a cancel for the worker to poll.
        e.Cancel = true;
        m_bCanceled = true;
      }
    }

    private void form_Activated(object sender, EventArgs e)
    {
      // Unsubscribes so that later activations do not signal the event again.
      m_prgForm.Activated -= new EventHandler(this.form_Activated);

      m_startEvent.Set();
    }

    public void HideCancelButton()
    {
      // Runs on the dialog thread through Invoke and clears any cancel already recorded; it needs
      // Show to have run first, because m_prgForm is assigned there.
      m_prgForm.Invoke(new MethodInvoker(m_prgForm.HideCancelButton));
      m_bCanceled = false;
    }
  }
}
