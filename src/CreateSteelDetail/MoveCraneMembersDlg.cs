/*
 * Lets the user drive a crane family instance in a Revit document through four track bars: boom
 * length, boom angle, rope length and crane rotation. The constructor seeds each bar from the
 * crane's current parameter value. Each Scroll event writes the new value back inside its own
 * transaction and regenerates the document. Around that change it reads the origin of the
 * positioning instance before and after, and moves every element in MoveElemList by the difference
 * so the members follow the crane. The caller supplies the list through SetMoveElemList and reads
 * ResultStatus after the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RvCommon;
using RvGeom;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace CreateSteelDetail {
	/// <summary>
	/// クレーンの部材移動
	/// </summary>
	public class MoveCraneMembersDlg : System.Windows.Forms.Form {
		/// <summary>
		/// These strings are the parameter names passed to GetFamilyParameter, so they must match
		/// the crane family's parameter names exactly.
		/// </summary>
		private string	sBoomLength = "ブームの長さ";
		private string	sBoomAngle = "ブーム角度";
		private string	sRopeLength = "ロープ長さ";
		private string	sCraneRotateAngle = "クレーン回転";

		private ICollection<ElementId> m_MoveElemList = new List<ElementId>();      // 移動対象の物体リスト

		/// <summary>
		/// ResultStatus stays Result_NONE unless the close button is used; closing the window any
		/// other way leaves NONE.
		/// </summary>
		public enum ResultStatusValue {
			Result_NONE = 0,			//結果を何も処理しない
			Result_OK = 1,				//結果は正常
		};

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="doc">ドキュメント</param>
		public MoveCraneMembersDlg( Document doc, FamilyInstance craneInst, FamilyInstance posInst ) {
			InitializeComponent();
			DbDoc = doc;
			//クレーンインスタンス
			FamilyInstCrane = craneInst;
			//クレーンの原点配置用インスタンス
			FamilyInstPos = posInst;

			//ブームの長さ
			this.trkBoomLeng.Minimum = 10000;		//mm
			this.trkBoomLeng.Maximum = 50000;		//mm
			this.trkBoomLeng.TickFrequency = 5000;	//mm
			// The stored value must lie within 10000–50000 mm, because TrackBar.Value rejects
			// anything outside Minimum..Maximum. The text box shows the full double while the bar
			// gets the truncated int, e.g. 12345.6 mm gives bar 12345 and text "12345.6".
			double d = 0.0;
			Autodesk.Revit.DB.Parameter param = RvCommonFuncs.GetFamilyParameter( craneInst, this.sBoomLength, true );
			if( param != null && param.StorageType == StorageType.Double ) {
				d = RvGeomFuncs.FeetToMm( param.AsDouble() );
				this.trkBoomLeng.Value = (int) d;
				this.txtBoomLeng.Text = d.ToString();
			}

			//ブーム角度
			this.trkBoomAng.Minimum = 0;		//degree
			this.trkBoomAng.Maximum = 90;		//degree
			this.trkBoomAng.TickFrequency = 5;	//degree
			// The angle is truncated toward zero, e.g. 45.7° becomes 45, and must fall within
			// 0..90 for the bar.
			int i = 0;
			param = RvCommonFuncs.GetFamilyParameter( craneInst, this.sBoomAngle, true );
			if( param != null && param.StorageType == StorageType.Double ) {
				i = (int) RvGeomFuncs.RadianToDegree( param.AsDouble() );
				this.trkBoomAng.Value = i;
				this.txtBoomAng.Text = i.ToString();
			}

			//ロープ長さ
			this.trkRopeLeng.Minimum = 0;		//mm
			this.trkRopeLeng.Maximum = 5000;	//mm
			this.trkRopeLeng.TickFrequency = 500;	//mm
			// Same mm conversion and truncation as the boom length; the stored rope length must
			// lie within 0..5000 mm.
			d = 0.0;
			param = RvCommonFuncs.GetFamilyParameter( craneInst, this.sRopeLength, true );
			if( param != null && param.StorageType == StorageType.Double ) {
				d = RvGeomFuncs.FeetToMm( param.AsDouble() );
				this.trkRopeLeng.Value = (int) d;
				this.txtRopeLeng.Text = d.ToString();
			}

			//クレーンの回転角度
			this.trkCraneAng.Minimum = -180;		//degree
			this.trkCraneAng.Maximum = 180;		//degree
			this.trkCraneAng.TickFrequency = 10;	//degree
			i = 0;
			param = RvCommonFuncs.GetFamilyParameter( craneInst, this.sCraneRotateAngle, true );
			if( param != null && param.StorageType == StorageType.Double ) {
				// C# % keeps the sign, so the result lies in (-360, 360) and the next line folds
				// it into -180..180. For example 270 becomes -90, -200 becomes 160, and 180 stays
				// 180.
				i = (int) RvGeomFuncs.RadianToDegree( param.AsDouble() ) % 360;
				if( i > 180 ) i -= 360; else if( i < -180 ) i += 360;
				this.trkCraneAng.Value = i;
				this.txtCraneAng.Text = i.ToString();
			}

			// Set after the bars are filled so the initial state is always NONE.
			this.ResultStatus = ResultStatusValue.Result_NONE;
		}
		/// <summary>
		/// 終了ボタンを押した時の処理
		/// </summary>
		/// <param name="sender">parameter not use</param>
		/// <param name="e">parameter not use</param>
		void button1_Click( object sender, EventArgs e ) {
			//ダイアログを閉じる
			this.ResultStatus = ResultStatusValue.Result_OK;
			// ResultStatus is set before Close so the caller sees OK once ShowDialog or Show
			// returns.
			this.Close();
		}

		//////////////////////////////////////////////////////
		// プロパティ定義

		/// <summary>
		/// ドキュメント
		/// </summary>
		public Document DbDoc { get; set; }
		/// <summary>
		/// クレーンのインスタンス（ファミリインスタンス）
		/// </summary>
		public FamilyInstance FamilyInstCrane { get; set; }
		/// <summary>
		/// クレーンの原点配置用インスタンス（ファミリインスタンス）
		/// </summary>
		public FamilyInstance FamilyInstPos { get; set; }
		/// <summary>
		/// 移動対象の物体リスト(ElementIDのリスト)
		/// </summary>
		public ICollection<ElementId> MoveElemList { get; set; }
		/// <summary>
		/// ボタンの処理結果
		/// </summary>
		public ResultStatusValue ResultStatus { get; set; }

		/// <summary>
		/// 移動対象の物体リストのセット
		/// </summary>
		/// <param name="elemList">移動対象の物体リスト</param>
		public void SetMoveElemList( ICollection<ElementId> elemList ) {
			// Only the reference is stored, so later clearing or moving works on the caller's own
			// collection.
			this.MoveElemList = elemList;
		}

		/// <summary>
		/// 移動対象の物体リストの初期値を登録
		/// </summary>
		public void InitMoveElemList() {
			// Clear empties the caller's collection itself, since SetMoveElemList kept its
			// reference.
			if( this.MoveElemList == null ) return;

			//リストの初期化
			this.MoveElemList.Clear();
		}

		/// <summary>
		/// クレーンの原点配置用インスタンスの位置を返す場所
		/// </summary>
		public XYZ GetPosInstance() {
			// Returns null when the positioning instance is unset, deleted, or not placed by a
			// single point.
			if( this.FamilyInstPos == null || !this.FamilyInstPos.IsValidObject ) return null;

			Location location = this.FamilyInstPos.Location;
			if( location is LocationPoint ) return ((LocationPoint) location).Point;
			return null;
		}
		/// <summary>
		/// 部材を移動する
		/// </summary>
		/// <param name="bfPos">変更前の原点位置（クレーンの原点配置用インスタンスの位置）</param>
		/// <param name="afPos">変更後の原点位置（クレーンの原点配置用インスタンスの位置）</param>
		public void MoveElement( XYZ bfPos, XYZ afPos ) {
			// With no list or an empty list, nothing moves and no document change is made.
			if( this.MoveElemList == null || this.MoveElemList.Count <= 0 ) return;
			// The offset is the origin's displacement in internal units, e.g. (0,0,0) to (1,2,0)
			// moves every listed element by (1,2,0).
			XYZ offsetXyz = afPos - bfPos;
			ElementTransformUtils.MoveElements( this.DbDoc, MoveElemList, offsetXyz );
		}

		/// <summary>
		/// 取っ手を移動した時の処理：ロープ長さ
		/// </summary>
		/// <param name="sender">parameter not use</param>
		/// <param name="e">parameter not use</param>
		void trkRopeLeng_Scroll( object sender, EventArgs e ) {
			// The text updates before the transaction, so it follows the thumb even if the model
			// change rolls back.
			this.txtRopeLeng.Text = this.trkRopeLeng.Value.ToString();

			// Every Scroll step opens and commits its own transaction named "ChangeCraneValue".
			using( Transaction t = new Transaction( this.DbDoc, "ChangeCraneValue" ) ) {
				t.Start();
				try {
					//変更前の原点位置
					XYZ bfPos = GetPosInstance();
					//派生の形状ファミリでないと変更できない
					Autodesk.Revit.DB.Parameter param = RvCommonFuncs.GetFamilyParameter( this.FamilyInstCrane, this.sRopeLength, true );
					// If the parameter is not found, nothing is set and the move below is by a
					// zero vector.
					if( param != null ) {
						// The bar value is in mm and Revit stores feet, e.g. 1000 mm is about 3.28
						// ft.
						double d = RvGeomFuncs.MmToFeet( (double) this.trkRopeLeng.Value );
						RvCommonFuncs.SetParameterValue( param, d );
						// Regenerate updates the model before the second GetPosInstance; without
						// it the after-position could still equal the before-position.
						this.DbDoc.Regenerate();
					}
					//変更後の原点位置
					XYZ afPos = GetPosInstance();

					//部材の移動
					this.MoveElement( bfPos, afPos );

					// The parameter change and the member move commit together.
					t.Commit();
				} catch {
					// Any exception in the block is swallowed and both the parameter change and
					// the move are undone; no message is shown.
					t.RollBack();
				}
			}
		}
		/// <summary>
		/// Wired to ValueChanged on the rope bar but does nothing; all work happens in the Scroll
		/// handler.
		/// </summary>
		void trkRopeLeng_ValueChanged( object sender, EventArgs e ) {
		}

		/// <summary>
		/// 取っ手を移動した時の処理：ブーム長さ
		/// </summary>
		/// <param name="sender">parameter not use</param>
		/// <param name="e">parameter not use</param>
		void trkBoomLeng_Scroll( object sender, EventArgs e ) {
			// Same sequence as the rope handler: read origin, set parameter, regenerate, read
			// origin, move, commit.
			this.txtBoomLeng.Text = this.trkBoomLeng.Value.ToString();

			using( Transaction t = new Transaction( this.DbDoc, "ChangeCraneValue" ) ) {
				t.Start();
				try {
					//変更前の原点位置
					XYZ bfPos = GetPosInstance();
					//派生の形状ファミリでないと変更できない
					Autodesk.Revit.DB.Parameter param = RvCommonFuncs.GetFamilyParameter( this.FamilyInstCrane, this.sBoomLength, true );
					if( param != null ) {
						// Boom length is converted from mm to feet like the rope length.
						double d = RvGeomFuncs.MmToFeet( (double) this.trkBoomLeng.Value );
						RvCommonFuncs.SetParameterValue( param, d );
						this.DbDoc.Regenerate();
					}
					//変更後の原点位置
					XYZ afPos = GetPosInstance();

					//部材の移動
					this.MoveElement( bfPos, afPos );

					t.Commit();
				} catch {
					t.RollBack();
				}
			}
		}

		/// <summary>
		/// 取っ手を移動した時の処理：ブーム角度
		/// </summary>
		/// <param name="sender">parameter not use</param>
		/// <param name="e">parameter not use</param>
		void trkBoomAng_Scroll( object sender, EventArgs e ) {
			// Same transaction sequence, applied to the boom angle.
			this.txtBoomAng.Text = this.trkBoomAng.Value.ToString();

			using( Transaction t = new Transaction( this.DbDoc, "ChangeCraneValue" ) ) {
				t.Start();
				try {
					//変更前の原点位置
					XYZ bfPos = GetPosInstance();
					//派生の形状ファミリでないと変更できない
					Autodesk.Revit.DB.Parameter param = RvCommonFuncs.GetFamilyParameter( this.FamilyInstCrane, this.sBoomAngle, true );
					if( param != null ) {
						// Bar degrees are converted to the radians Revit stores, e.g. 90 becomes
						// π/2.
						double d = RvGeomFuncs.DegreeToRadian( (double) this.trkBoomAng.Value );
						RvCommonFuncs.SetParameterValue( param, d );
						this.DbDoc.Regenerate();
					}
					//変更後の原点位置
					XYZ afPos = GetPosInstance();

					//部材の移動
					this.MoveElement( bfPos, afPos );

					t.Commit();
				} catch {
					t.RollBack();
				}
			}
		}

		/// <summary>
		/// 取っ手を移動した時の処理：クレーンの回転角度
		/// </summary>
		/// <param name="sender">parameter not use</param>
		/// <param name="e">parameter not use</param>
		void trkCraneAng_Scroll( object sender, EventArgs e ) {
			// Same transaction sequence, applied to the crane rotation.
			this.txtCraneAng.Text = this.trkCraneAng.Value.ToString();

			using( Transaction t = new Transaction( this.DbDoc, "ChangeCraneValue" ) ) {
				t.Start();
				try {
					//変更前の原点位置
					XYZ bfPos = GetPosInstance();
					//派生の形状ファミリでないと変更できない
					Autodesk.Revit.DB.Parameter param = RvCommonFuncs.GetFamilyParameter( this.FamilyInstCrane, this.sCraneRotateAngle, true );
					if( param != null ) {
						// The bar range -180..180 gives radians from -π to π.
						double d = RvGeomFuncs.DegreeToRadian( (double) this.trkCraneAng.Value );
						RvCommonFuncs.SetParameterValue( param, d );
						this.DbDoc.Regenerate();
					}
					//変更後の原点位置
					XYZ afPos = GetPosInstance();

					//部材の移動
					this.MoveElement( bfPos, afPos );

					t.Commit();
				} catch {
					t.RollBack();
				}
			}
		}

		/// <summary>
		/// 必要なデザイナー変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// リソースを破棄します。
		/// </summary>
		/// <param name="disposing">マネージド リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose( bool disposing ) {
			// Designer components are released only on an explicit Dispose, not from the finalizer
			// path.
			if( disposing && (components != null) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナーで生成されたコード

		/// <summary>
		/// デザイナー サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディターで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( MoveCraneMembersDlg ) );
			this.button1 = new System.Windows.Forms.Button();
			this.trkCraneAng = new System.Windows.Forms.TrackBar();
			this.trkBoomLeng = new System.Windows.Forms.TrackBar();
			this.trkBoomAng = new System.Windows.Forms.TrackBar();
			this.picCrane = new System.Windows.Forms.PictureBox();
			this.trkRopeLeng = new System.Windows.Forms.TrackBar();
			this.label1 = new System.Windows.Forms.Label();
			this.txtCraneAng = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtBoomLeng = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtBoomAng = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtRopeLeng = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize) (this.trkCraneAng)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.trkBoomLeng)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.trkBoomAng)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.picCrane)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.trkRopeLeng)).BeginInit();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point( 12, 533 );
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size( 311, 23 );
			this.button1.TabIndex = 0;
			this.button1.Text = "終了";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler( this.button1_Click );
			// 
			// trkCraneAng
			// 
			this.trkCraneAng.BackColor = System.Drawing.Color.White;
			this.trkCraneAng.Location = new System.Drawing.Point( 23, 476 );
			this.trkCraneAng.Name = "trkCraneAng";
			this.trkCraneAng.Size = new System.Drawing.Size( 285, 45 );
			this.trkCraneAng.TabIndex = 1;
			this.trkCraneAng.TickFrequency = 10;
			this.trkCraneAng.Scroll += new System.EventHandler( this.trkCraneAng_Scroll );
			// 
			// trkBoomLeng
			// 
			this.trkBoomLeng.BackColor = System.Drawing.Color.White;
			this.trkBoomLeng.Location = new System.Drawing.Point( 237, 73 );
			this.trkBoomLeng.Name = "trkBoomLeng";
			this.trkBoomLeng.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.trkBoomLeng.Size = new System.Drawing.Size( 45, 283 );
			this.trkBoomLeng.TabIndex = 0;
			this.trkBoomLeng.Scroll += new System.EventHandler( this.trkBoomLeng_Scroll );
			// 
			// trkBoomAng
			// 
			this.trkBoomAng.BackColor = System.Drawing.Color.White;
			this.trkBoomAng.Location = new System.Drawing.Point( 23, 311 );
			this.trkBoomAng.Name = "trkBoomAng";
			this.trkBoomAng.Size = new System.Drawing.Size( 116, 45 );
			this.trkBoomAng.TabIndex = 0;
			this.trkBoomAng.TickFrequency = 5;
			this.trkBoomAng.Scroll += new System.EventHandler( this.trkBoomAng_Scroll );
			// 
			// picCrane
			// 
			this.picCrane.Image = ((System.Drawing.Image) (resources.GetObject( "picCrane.Image" )));
			this.picCrane.Location = new System.Drawing.Point( 12, 12 );
			this.picCrane.Name = "picCrane";
			this.picCrane.Size = new System.Drawing.Size( 311, 515 );
			this.picCrane.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picCrane.TabIndex = 6;
			this.picCrane.TabStop = false;
			// 
			// trkRopeLeng
			// 
			this.trkRopeLeng.BackColor = System.Drawing.Color.White;
			this.trkRopeLeng.Location = new System.Drawing.Point( 23, 73 );
			this.trkRopeLeng.Name = "trkRopeLeng";
			this.trkRopeLeng.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.trkRopeLeng.Size = new System.Drawing.Size( 45, 196 );
			this.trkRopeLeng.TabIndex = 0;
			this.trkRopeLeng.Scroll += new System.EventHandler( this.trkRopeLeng_Scroll );
			this.trkRopeLeng.ValueChanged += new System.EventHandler( this.trkRopeLeng_ValueChanged );
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.White;
			this.label1.Location = new System.Drawing.Point( 23, 461 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 75, 12 );
			this.label1.TabIndex = 7;
			this.label1.Text = "クレーン回転 ：";
			// 
			// txtCraneAng
			// 
			this.txtCraneAng.Location = new System.Drawing.Point( 104, 458 );
			this.txtCraneAng.Name = "txtCraneAng";
			this.txtCraneAng.Size = new System.Drawing.Size( 39, 19 );
			this.txtCraneAng.TabIndex = 8;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.Color.White;
			this.label2.Location = new System.Drawing.Point( 170, 46 );
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size( 64, 12 );
			this.label2.TabIndex = 9;
			this.label2.Text = "ブーム長さ ：";
			// 
			// txtBoomLeng
			// 
			this.txtBoomLeng.Location = new System.Drawing.Point( 237, 44 );
			this.txtBoomLeng.Name = "txtBoomLeng";
			this.txtBoomLeng.Size = new System.Drawing.Size( 71, 19 );
			this.txtBoomLeng.TabIndex = 10;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.BackColor = System.Drawing.Color.White;
			this.label3.Location = new System.Drawing.Point( 23, 291 );
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size( 68, 12 );
			this.label3.TabIndex = 11;
			this.label3.Text = "ブーム回転 ：";
			// 
			// txtBoomAng
			// 
			this.txtBoomAng.Location = new System.Drawing.Point( 94, 287 );
			this.txtBoomAng.Name = "txtBoomAng";
			this.txtBoomAng.Size = new System.Drawing.Size( 45, 19 );
			this.txtBoomAng.TabIndex = 12;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.BackColor = System.Drawing.Color.White;
			this.label4.Location = new System.Drawing.Point( 22, 48 );
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size( 63, 12 );
			this.label4.TabIndex = 13;
			this.label4.Text = "ロープ長さ ：";
			// 
			// txtRopeLeng
			// 
			this.txtRopeLeng.Location = new System.Drawing.Point( 91, 44 );
			this.txtRopeLeng.Name = "txtRopeLeng";
			this.txtRopeLeng.Size = new System.Drawing.Size( 48, 19 );
			this.txtRopeLeng.TabIndex = 14;
			// 
			// MoveCraneMembersDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 335, 568 );
			this.Controls.Add( this.txtRopeLeng );
			this.Controls.Add( this.label4 );
			this.Controls.Add( this.txtBoomAng );
			this.Controls.Add( this.label3 );
			this.Controls.Add( this.txtBoomLeng );
			this.Controls.Add( this.label2 );
			this.Controls.Add( this.txtCraneAng );
			this.Controls.Add( this.label1 );
			this.Controls.Add( this.trkBoomLeng );
			this.Controls.Add( this.trkCraneAng );
			this.Controls.Add( this.trkBoomAng );
			this.Controls.Add( this.trkRopeLeng );
			this.Controls.Add( this.picCrane );
			this.Controls.Add( this.button1 );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MoveCraneMembersDlg";
			this.Text = "クレーン移動";
			this.TopMost = true;
			((System.ComponentModel.ISupportInitialize) (this.trkCraneAng)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.trkBoomLeng)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.trkBoomAng)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.picCrane)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.trkRopeLeng)).EndInit();
			this.ResumeLayout( false );
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// button1 is the close button; its Click handler sets ResultStatus to OK.
		/// </summary>
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.TrackBar trkCraneAng;
		private System.Windows.Forms.TrackBar trkBoomLeng;
		private System.Windows.Forms.TrackBar trkBoomAng;
		private System.Windows.Forms.PictureBox picCrane;
		/// <summary>
		/// Each trk bar is paired with the txt box beside it, which only displays the value; typing
		/// in the box does not change the model.
		/// </summary>
		private System.Windows.Forms.TrackBar trkRopeLeng;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtCraneAng;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtBoomLeng;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtBoomAng;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtRopeLeng;
	}
}
