using System.Windows.Input;

namespace BELVADOR.ViewModels
{
    public partial class CounterViewModel : BaseViewModel
    {
        #region Public Properties

        #region Privacy

        #region Commands

        /// <summary>
        /// Gets and sets the Hide pressed Command.
        /// </summary>
        public ICommand HidePressedCommand
        {
            get => ain;
            // Because the setter is private, only this class, including its other partial files,
            // can replace the command. Every command property below follows the same private-set,
            // compare-then-notify rule.
            private set
            {
                // Static object.Equals treats two nulls as equal, so clearing an already empty
                // command returns here without notifying. A new command instance is skipped only
                // if its own Equals reports a match.
                if (Equals(ain, value))
                {
                    return;
                }

                // The field is written before the change is raised, so a binding that re-reads the
                // property on notification receives the new command, not the old one.
                ain = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #endregion

        #region Authentication

        #region Commands

        /// <summary>
        /// Gets and sets the CRP Command.
        /// </summary>
        public ICommand CRPCommand
        {
            // The early return keeps repeated assignments of the same instance from raising change
            // events and making bound controls re-query the command.
            get => aio;
            private set
            {
                if (Equals(aio, value))
                {
                    return;
                }

                aio = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Each status command has its own backing field, so replacing the printer command leaves
        /// the upload and coordination commands untouched.
        /// </summary>
        public ICommand PrinterStatusCommand
        {
            get => aip;
            private set
            {
                if (Equals(aip, value))
                {
                    return;
                }

                aip = value;
                OnPropertyChanged();
            }
        }
		public ICommand TransactionUploadStatusCommand
		{
			get => aiq;
			private set
			{
				if (Equals(aiq, value))
				{
					return;
				}

				aiq = value;
				OnPropertyChanged();
			}
		}
		public ICommand CoordinationStatusCommand
		{
			get => air;
			private set
			{
				if (Equals(air, value))
				{
					return;
				}

				air = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Gets and sets the Kiosk pressed Command.
		/// </summary>
		public ICommand KioskPressedCommand
        {
            // Assigning the same command again is a no-op here, so wiring commands more than once
            // does not raise extra notifications.
            get => ais;
            private set
            {
                if (Equals(ais, value))
                {
                    return;
                }

                ais = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #endregion

        #region Payment

        #region Commands

        /// <summary>
        /// Gets and sets the Cash refund pressed Command.
        /// </summary>
        public ICommand CashRefundPressedCommand
        {
            // The refund commands are separate properties with separate fields, so a refund path
            // can be replaced or cleared without changing the other payment commands.
            get => ait;
            private set
            {
                if (Equals(ait, value))
                {
                    return;
                }

                ait = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets and sets the EFT refund pressed Command.
        /// </summary>
        public ICommand EFTRefundPressedCommand
        {
            get => aiu;
            private set
            {
                if (Equals(aiu, value))
                {
                    return;
                }

                aiu = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets and sets the Scheme pressed Command.
        /// </summary>
        public ICommand SchemeIdPressedCommand
        {
            get => aiv;
            private set
            {
                if (Equals(aiv, value))
                {
                    return;
                }

                aiv = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets and sets the Other Payment pressed Command.
        /// </summary>
        public ICommand OtherPaymentPressedCommand
        {
            get => aiw;
            private set
            {
                if (Equals(aiw, value))
                {
                    return;
                }

                aiw = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #endregion

        #region Transaction 

        #region Commands

        /// <summary>
        /// Gets and sets the Hide Key Pad pressed Command.
        /// </summary>
        public ICommand HideKeyPadPressedCommand
        {
            get => aix;
            private set
            {
                if (Equals(aix, value))
                {
                    return;
                }

                aix = value;
                OnPropertyChanged();
            }
        }

        #endregion
        #endregion

        #region Settings

        #region Commands

        /// <summary>
        /// Gets and sets the Print pressed Command.
        /// </summary>

        public ICommand PrintPressedCommand
        {
            // Print and reprint are bound through different properties, so the two buttons can run
            // different commands.
            get => aiy;
            private set
            {
                if (Equals(aiy, value))
                {
                    return;
                }

                aiy = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets and sets the Email clicked Command.
        /// </summary>

        public ICommand EmailClickedCommand
        {
            get => aiz;
            private set
            {
                if (Equals(aiz, value))
                {
                    return;
                }

                aiz = value;
                OnPropertyChanged();
            }
        }

        public ICommand ReprintPressedCommand
        {
            get => aja;
            private set
            {
                if (Equals(aja, value))
                {
                    return;
                }

                aja = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This setter raises a change only when the stored command actually differs, like the
        /// settings commands above it.
        /// </summary>
        public ICommand DonePressedCommand
        {
            get => ajb;
            private set
            {
                if (Equals(ajb, value))
                {
                    return;
                }

                ajb = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #endregion

        #region Cart

        #region Commands

        /// <summary>
        /// Replacing the search command notifies bound controls, which then use the new instance
        /// from the next invocation on.
        /// </summary>
        public ICommand ProductSearchCommand
        {
            get => ajc;
            private set
            {
                if (Equals(ajc, value))
                {
                    return;
                }

                ajc = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #endregion

        #region Bay 

        #region Commands

        /// <summary>
        /// Bays 1 to 12 are separate properties, each with its own field, not an indexed
        /// collection. Adding a bay needs a new field and property, plus a binding to that exact
        /// name.
        /// </summary>
        public ICommand Bay1PressedCommand
		{
			get => ajd;
			private set
			{
				if (Equals(ajd, value))
				{
					return;
				}

				ajd = value;
				OnPropertyChanged();
			}
		}

		public ICommand Bay2PressedCommand
		{
			get => aje;
			private set
			{
				if (Equals(aje, value))
				{
					return;
				}

				aje = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay3PressedCommand
		{
			get => ajf;
			private set
			{
				if (Equals(ajf, value))
				{
					return;
				}

				ajf = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay4PressedCommand
		{
			get => ajg;
			private set
			{
				if (Equals(ajg, value))
				{
					return;
				}

				ajg = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay5PressedCommand
		{
			get => ajh;
			private set
			{
				if (Equals(ajh, value))
				{
					return;
				}

				ajh = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay6PressedCommand
		{
			get => aji;
			private set
			{
				if (Equals(aji, value))
				{
					return;
				}

				aji = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay7PressedCommand
		{
			get => ajj;
			private set
			{
				if (Equals(ajj, value))
				{
					return;
				}

				ajj = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay8PressedCommand
		{
			get => ajk;
			private set
			{
				if (Equals(ajk, value))
				{
					return;
				}

				ajk = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay9PressedCommand
		{
			get => ajl;
			private set
			{
				if (Equals(ajl, value))
				{
					return;
				}

				ajl = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay10PressedCommand
		{
			get => ajm;
			private set
			{
				if (Equals(ajm, value))
				{
					return;
				}

				ajm = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay11PressedCommand
		{
			get => ajn;
			private set
			{
				if (Equals(ajn, value))
				{
					return;
				}

				ajn = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay12PressedCommand
		{
			get => ajo;
			private set
			{
				if (Equals(ajo, value))
				{
					return;
				}

				ajo = value;
				OnPropertyChanged();
			}
		}
		#endregion
		#endregion

		#region SetUp 
		#region Commands

		/// <summary>
		/// Setup buttons run from 1 to 15 with one field each. Assigning one button's command
		/// writes only that button's field.
		/// </summary>
		public ICommand Setup1PressedCommand
		{
			get => ajp;
			private set
			{
				if (Equals(ajp, value))
				{
					return;
				}

				ajp = value;
				OnPropertyChanged();
			}
		}

		public ICommand Setup2PressedCommand
		{
			get => ajq;
			private set
			{
				if (Equals(ajq, value))
				{
					return;
				}

				ajq = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup3PressedCommand
		{
			get => ajr;
			private set
			{
				if (Equals(ajr, value))
				{
					return;
				}

				ajr = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup4PressedCommand
		{
			get => ajs;
			private set
			{
				if (Equals(ajs, value))
				{
					return;
				}

				ajs = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup5PressedCommand
		{
			get => ajt;
			private set
			{
				if (Equals(ajt, value))
				{
					return;
				}

				ajt = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup6PressedCommand
		{
			get => aju;
			private set
			{
				if (Equals(aju, value))
				{
					return;
				}

				aju = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup7PressedCommand
		{
			get => ajv;
			private set
			{
				if (Equals(ajv, value))
				{
					return;
				}

				ajv = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup8PressedCommand
		{
			get => ajw;
			private set
			{
				if (Equals(ajw, value))
				{
					return;
				}

				ajw = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup9PressedCommand
		{
			get => ajx;
			private set
			{
				if (Equals(ajx, value))
				{
					return;
				}

				ajx = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup10PressedCommand
		{
			get => ajy;
			private set
			{
				if (Equals(ajy, value))
				{
					return;
				}

				ajy = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup11PressedCommand
		{
			get => ajz;
			private set
			{
				if (Equals(ajz, value))
				{
					return;
				}

				ajz = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup12PressedCommand
		{
			get => aka;
			private set
			{
				if (Equals(aka, value))
				{
					return;
				}

				aka = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup13PressedCommand
		{
			get => akb;
			private set
			{
				if (Equals(akb, value))
				{
					return;
				}

				akb = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup14PressedCommand
		{
			get => akc;
			private set
			{
				if (Equals(akc, value))
				{
					return;
				}

				akc = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup15PressedCommand
		{
			get => akd;
			private set
			{
				if (Equals(akd, value))
				{
					return;
				}

				akd = value;
				OnPropertyChanged();
			}
		}
        #endregion
        #endregion

        #region Membership

        #region Commands

        /// <summary>
        /// Bag issue keeps the same guard as the other commands, so a repeated assignment of the
        /// same instance is ignored.
        /// </summary>
        public ICommand BagIssueCommand
        {
            get => ake;
            private set
            {
                if (Equals(ake, value))
                {
                    return;
                }

                ake = value;
                OnPropertyChanged();
            }
        }

        public ICommand MemberPressedCommand
        {
            get => akf;
            private set
            {
                if (Equals(akf, value))
                {
                    return;
                }

                akf = value;
                OnPropertyChanged();
            }
        }

        public ICommand NonMemberPressedCommand
        {
            get => akg;
            private set
            {
                if (Equals(akg, value))
                {
                    return;
                }

                akg = value;
                OnPropertyChanged();
            }
        }

        public ICommand DonationPaymentPressedCommand
        {
            get => akh;
            private set
            {
                if (Equals(akh, value))
                {
                    return;
                }

                akh = value;
                OnPropertyChanged();
            }
        }

        public ICommand GroupPaymentPressedCommand
        {
            get => aki;
            private set
            {
                if (Equals(aki, value))
                {
                    return;
                }

                aki = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// MAUI bindings match property names as case-sensitive strings. Any binding path must use
        /// this exact spelling, and renaming the property breaks those bindings without a compile
        /// error.
        /// </summary>
        public ICommand SearchmemberPressedCommand
        {
            get => akj;
            private set
            {
                if (Equals(akj, value))
                {
                    return;
                }

                akj = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Charity search, like the member commands, raises a change only when a different command
        /// is stored.
        /// </summary>
        public ICommand SearchCharityPressedCommand
        {
            get => akk;
            private set
            {
                if (Equals(akk, value))
                {
                    return;
                }

                akk = value;
                OnPropertyChanged();
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
