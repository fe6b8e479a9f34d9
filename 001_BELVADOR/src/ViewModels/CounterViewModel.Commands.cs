/*
 * Exposes the counter view model's user actions as bindable ICommand properties, grouped by
 * regions into privacy, authentication and status, payment, transaction, settings and receipts,
 * cart, twelve bay buttons, fifteen setup buttons and membership. Every property follows one
 * pattern: a public getter returns a backing field, and a private setter stores a new command and
 * then calls OnPropertyChanged. Only code inside the class can install or swap a command, and
 * views bound to it read the getter. A setter skips the store and the notification when the
 * incoming value equals the current one, so repeated assignment of the same command is silent.
 */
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
            // The getter returns the backing field unchanged; until the class assigns a command it
            // is null, and a control bound to it then has no command to run.
            get => _HidePressedCommand;
            // The private setter lets views and other classes only read this command; replacing it
            // has to happen inside CounterViewModel, which includes any other partial declaration
            // of the class.
            private set
            {
                // Equals here is the static object.Equals. It returns true when both values are
                // the same reference or both are null, and otherwise defers to the current
                // command's own Equals. In any of those cases the setter returns early and raises
                // nothing.
                if (Equals(_HidePressedCommand, value))
                {
                    return;
                }

                // The field is written before OnPropertyChanged runs, so anything reacting to the
                // notification that reads HidePressedCommand already gets the new command rather
                // than the old one.
                _HidePressedCommand = value;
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
            get => _CRPCommand;
            private set
            {
                // Example: if the class assigns the same CRPCommand instance twice, the second
                // call finds Equals true, returns here and sends no second notification to the
                // bound view.
                if (Equals(_CRPCommand, value))
                {
                    return;
                }

                _CRPCommand = value;
                OnPropertyChanged();
            }
        }
        public ICommand PrinterStatusCommand
        {
            get => _PrinterStatusCommand;
            // Assigning null over an existing command is not skipped, because Equals is false when
            // only one side is null. The field becomes null and the notification tells bound
            // controls that PrinterStatusCommand now has no command.
            private set
            {
                if (Equals(_PrinterStatusCommand, value))
                {
                    return;
                }

                _PrinterStatusCommand = value;
                OnPropertyChanged();
            }
        }
		public ICommand TransactionUploadStatusCommand
		{
			get => _TransactionUploadStatusCommand;
			private set
			{
				// Trace with null: while the field is still null, assigning null makes
				// Equals(null, null) true. The setter returns without notifying, so clearing an
				// unset command costs nothing.
				if (Equals(_TransactionUploadStatusCommand, value))
				{
					return;
				}

				_TransactionUploadStatusCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand CoordinationStatusCommand
		{
			// The getter only hands out the stored reference, so the command object a view holds
			// is the same one the class assigned, not a copy.
			get => _CoordinationStatusCommand;
			private set
			{
				if (Equals(_CoordinationStatusCommand, value))
				{
					return;
				}

				_CoordinationStatusCommand = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Gets and sets the Kiosk pressed Command.
		/// </summary>
		public ICommand KioskPressedCommand
        {
            get => _KioskPressedCommand;
            // KioskPressedCommand keeps its own backing field, so assigning it never touches the
            // status or authentication commands declared above it.
            private set
            {
                if (Equals(_KioskPressedCommand, value))
                {
                    return;
                }

                _KioskPressedCommand = value;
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
            // The two refund commands are separate properties with separate fields. Cash and EFT
            // refund buttons can therefore carry different commands, and replacing one leaves the
            // other unchanged.
            get => _CashRefundPressedCommand;
            private set
            {
                if (Equals(_CashRefundPressedCommand, value))
                {
                    return;
                }

                _CashRefundPressedCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets and sets the EFT refund pressed Command.
        /// </summary>
        public ICommand EFTRefundPressedCommand
        {
            get => _EFTRefundPressedCommand;
            private set
            {
                // If two distinct command objects override Equals and compare equal, the new one
                // is dropped here and the field keeps the earlier instance.
                if (Equals(_EFTRefundPressedCommand, value))
                {
                    return;
                }

                _EFTRefundPressedCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets and sets the Scheme pressed Command.
        /// </summary>
        public ICommand SchemeIdPressedCommand
        {
            // SchemeIdPressedCommand is the property name that bindings and code must use,
            // whatever wording its summary gives.
            get => _SchemeIdPressedCommand;
            private set
            {
                if (Equals(_SchemeIdPressedCommand, value))
                {
                    return;
                }

                _SchemeIdPressedCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets and sets the Other Payment pressed Command.
        /// </summary>
        public ICommand OtherPaymentPressedCommand
        {
            get => _OtherPaymentPressedCommand;
            private set
            {
                // The early return also means OnPropertyChanged is reached only when the stored
                // command actually changes, which keeps redundant refreshes off bound controls.
                if (Equals(_OtherPaymentPressedCommand, value))
                {
                    return;
                }

                _OtherPaymentPressedCommand = value;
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
            // HideKeyPadPressedCommand is the only command in the transaction region and follows
            // the same guarded setter as the others.
            get => _HideKeyPadPressedCommand;
            private set
            {
                if (Equals(_HideKeyPadPressedCommand, value))
                {
                    return;
                }

                _HideKeyPadPressedCommand = value;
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
            get => _PrintPressedCommand;
            private set
            {
                // For PrintPressedCommand the guard and the store happen one after the other with
                // nothing between them. The field therefore always holds the most recent non-equal
                // value assigned.
                if (Equals(_PrintPressedCommand, value))
                {
                    return;
                }

                _PrintPressedCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets and sets the Email clicked Command.
        /// </summary>

        public ICommand EmailClickedCommand
        {
            // The setter is private, so bindings to EmailClickedCommand can only read it. A
            // two-way binding cannot replace the command from the view side.
            get => _EmailClickedCommand;
            private set
            {
                if (Equals(_EmailClickedCommand, value))
                {
                    return;
                }

                _EmailClickedCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// ReprintPressedCommand and DonePressedCommand are kept apart from PrintPressedCommand, so
        /// print, reprint and done can each run different logic.
        /// </summary>
        public ICommand ReprintPressedCommand
        {
            get => _ReprintPressedCommand;
            private set
            {
                if (Equals(_ReprintPressedCommand, value))
                {
                    return;
                }

                _ReprintPressedCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand DonePressedCommand
        {
            get => _DonePressedCommand;
            private set
            {
                if (Equals(_DonePressedCommand, value))
                {
                    return;
                }

                // The store comes before the notification here as well. A handler that reads
                // DonePressedCommand during the change event sees the new command.
                _DonePressedCommand = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #endregion

        #region Cart

        #region Commands

        /// <summary>
        /// ProductSearchCommand is the single command in the cart region and starts out null like
        /// every other command property here.
        /// </summary>
        public ICommand ProductSearchCommand
        {
            get => _ProductSearchCommand;
            private set
            {
                if (Equals(_ProductSearchCommand, value))
                {
                    return;
                }

                _ProductSearchCommand = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #endregion

        #region Bay 

        #region Commands

        /// <summary>
        /// The bay buttons have no indexed collection. Bays 1 to 12 each get their own property and
        /// field, so a view binds to each bay by its exact name. Adding a bay means adding another
        /// property and field written like these.
        /// </summary>
        public ICommand Bay1PressedCommand
		{
			get => _Bay1PressedCommand;
			private set
			{
				if (Equals(_Bay1PressedCommand, value))
				{
					return;
				}

				// Only _Bay1PressedCommand is written, so assigning one bay's command never
				// changes or notifies for any other bay.
				_Bay1PressedCommand = value;
				OnPropertyChanged();
			}
		}

		public ICommand Bay2PressedCommand
		{
			get => _Bay2PressedCommand;
			private set
			{
				if (Equals(_Bay2PressedCommand, value))
				{
					return;
				}

				_Bay2PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay3PressedCommand
		{
			get => _Bay3PressedCommand;
			private set
			{
				if (Equals(_Bay3PressedCommand, value))
				{
					return;
				}

				// The same guard applies per bay: assigning Bay3's current instance again returns
				// early, while assigning a different instance stores it and notifies.
				_Bay3PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay4PressedCommand
		{
			get => _Bay4PressedCommand;
			private set
			{
				if (Equals(_Bay4PressedCommand, value))
				{
					return;
				}

				_Bay4PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay5PressedCommand
		{
			get => _Bay5PressedCommand;
			private set
			{
				if (Equals(_Bay5PressedCommand, value))
				{
					return;
				}

				_Bay5PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay6PressedCommand
		{
			get => _Bay6PressedCommand;
			private set
			{
				if (Equals(_Bay6PressedCommand, value))
				{
					return;
				}

				// Because each bay is independent, bays can share one command instance or use
				// different ones; the setters neither check nor enforce either way.
				_Bay6PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay7PressedCommand
		{
			get => _Bay7PressedCommand;
			private set
			{
				if (Equals(_Bay7PressedCommand, value))
				{
					return;
				}

				_Bay7PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay8PressedCommand
		{
			get => _Bay8PressedCommand;
			private set
			{
				if (Equals(_Bay8PressedCommand, value))
				{
					return;
				}

				_Bay8PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay9PressedCommand
		{
			get => _Bay9PressedCommand;
			private set
			{
				if (Equals(_Bay9PressedCommand, value))
				{
					return;
				}

				_Bay9PressedCommand = value;
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// Bay10PressedCommand to Bay12PressedCommand continue the numbering without gaps. Twelve
		/// bay properties exist in total, numbered 1 through 12.
		/// </summary>
		public ICommand Bay10PressedCommand
		{
			get => _Bay10PressedCommand;
			private set
			{
				if (Equals(_Bay10PressedCommand, value))
				{
					return;
				}

				_Bay10PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay11PressedCommand
		{
			get => _Bay11PressedCommand;
			private set
			{
				if (Equals(_Bay11PressedCommand, value))
				{
					return;
				}

				_Bay11PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Bay12PressedCommand
		{
			get => _Bay12PressedCommand;
			private set
			{
				if (Equals(_Bay12PressedCommand, value))
				{
					return;
				}

				// A view bound to Bay12PressedCommand picks up the new command only through this
				// notification, since the getter has no other way to signal a change.
				_Bay12PressedCommand = value;
				OnPropertyChanged();
			}
		}
		#endregion
		#endregion

		#region SetUp 
		#region Commands

		/// <summary>
		/// The setup buttons follow the same per-button layout as the bays, with fifteen properties
		/// numbered 1 through 15, each backed by its own field.
		/// </summary>
		public ICommand Setup1PressedCommand
		{
			get => _Setup1PressedCommand;
			private set
			{
				if (Equals(_Setup1PressedCommand, value))
				{
					return;
				}

				_Setup1PressedCommand = value;
				OnPropertyChanged();
			}
		}

		public ICommand Setup2PressedCommand
		{
			get => _Setup2PressedCommand;
			private set
			{
				if (Equals(_Setup2PressedCommand, value))
				{
					return;
				}

				_Setup2PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup3PressedCommand
		{
			get => _Setup3PressedCommand;
			private set
			{
				if (Equals(_Setup3PressedCommand, value))
				{
					return;
				}

				// Clearing Setup3PressedCommand with null when it holds a command passes the
				// guard, stores null and notifies. The bound button then loses its command.
				_Setup3PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup4PressedCommand
		{
			get => _Setup4PressedCommand;
			private set
			{
				if (Equals(_Setup4PressedCommand, value))
				{
					return;
				}

				_Setup4PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup5PressedCommand
		{
			get => _Setup5PressedCommand;
			private set
			{
				if (Equals(_Setup5PressedCommand, value))
				{
					return;
				}

				_Setup5PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup6PressedCommand
		{
			get => _Setup6PressedCommand;
			private set
			{
				if (Equals(_Setup6PressedCommand, value))
				{
					return;
				}

				_Setup6PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup7PressedCommand
		{
			get => _Setup7PressedCommand;
			private set
			{
				if (Equals(_Setup7PressedCommand, value))
				{
					return;
				}

				// Assigning an equal command to Setup7PressedCommand is skipped silently, so the
				// caller gets no sign of whether a change took place.
				_Setup7PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup8PressedCommand
		{
			get => _Setup8PressedCommand;
			private set
			{
				if (Equals(_Setup8PressedCommand, value))
				{
					return;
				}

				_Setup8PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup9PressedCommand
		{
			get => _Setup9PressedCommand;
			private set
			{
				if (Equals(_Setup9PressedCommand, value))
				{
					return;
				}

				_Setup9PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup10PressedCommand
		{
			get => _Setup10PressedCommand;
			private set
			{
				if (Equals(_Setup10PressedCommand, value))
				{
					return;
				}

				_Setup10PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup11PressedCommand
		{
			get => _Setup11PressedCommand;
			private set
			{
				if (Equals(_Setup11PressedCommand, value))
				{
					return;
				}

				_Setup11PressedCommand = value;
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// Setup12PressedCommand to Setup15PressedCommand complete the setup set. A view that shows
		/// fewer setup buttons can leave the remaining properties null.
		/// </summary>
		public ICommand Setup12PressedCommand
		{
			get => _Setup12PressedCommand;
			private set
			{
				if (Equals(_Setup12PressedCommand, value))
				{
					return;
				}

				_Setup12PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup13PressedCommand
		{
			get => _Setup13PressedCommand;
			private set
			{
				if (Equals(_Setup13PressedCommand, value))
				{
					return;
				}

				_Setup13PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup14PressedCommand
		{
			get => _Setup14PressedCommand;
			private set
			{
				if (Equals(_Setup14PressedCommand, value))
				{
					return;
				}

				_Setup14PressedCommand = value;
				OnPropertyChanged();
			}
		}
		public ICommand Setup15PressedCommand
		{
			get => _Setup15PressedCommand;
			private set
			{
				if (Equals(_Setup15PressedCommand, value))
				{
					return;
				}

				// Setup15PressedCommand writes only its own field, so like the bays, changing one
				// setup command never affects another.
				_Setup15PressedCommand = value;
				OnPropertyChanged();
			}
		}
        #endregion
        #endregion

        #region Membership

        #region Commands

        /// <summary>
        /// BagIssueCommand opens the membership region and uses the same private, guarded setter;
        /// it is null until the class assigns it.
        /// </summary>
        public ICommand BagIssueCommand
        {
            get => _BagIssueCommand;
            private set
            {
                if (Equals(_BagIssueCommand, value))
                {
                    return;
                }

                _BagIssueCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Member and non-member commands are independent properties. Each button's command can be
        /// set or cleared on its own without a notification for the other.
        /// </summary>
        public ICommand MemberPressedCommand
        {
            get => _MemberPressedCommand;
            private set
            {
                if (Equals(_MemberPressedCommand, value))
                {
                    return;
                }

                _MemberPressedCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand NonMemberPressedCommand
        {
            get => _NonMemberPressedCommand;
            private set
            {
                if (Equals(_NonMemberPressedCommand, value))
                {
                    return;
                }

                _NonMemberPressedCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Donation and group payment get separate commands, so their handlers can differ even
        /// though both sit in the membership region.
        /// </summary>
        public ICommand DonationPaymentPressedCommand
        {
            get => _DonationPaymentPressedCommand;
            private set
            {
                if (Equals(_DonationPaymentPressedCommand, value))
                {
                    return;
                }

                _DonationPaymentPressedCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand GroupPaymentPressedCommand
        {
            get => _GroupPaymentPressedCommand;
            private set
            {
                if (Equals(_GroupPaymentPressedCommand, value))
                {
                    return;
                }

                _GroupPaymentPressedCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// SearchmemberPressedCommand is spelled with a lowercase m. Code and bindings that refer
        /// to it must use this exact name.
        /// </summary>
        public ICommand SearchmemberPressedCommand
        {
            get => _SearchmemberPressedCommand;
            private set
            {
                if (Equals(_SearchmemberPressedCommand, value))
                {
                    return;
                }

                _SearchmemberPressedCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// SearchCharityPressedCommand ends the list and follows the same pattern: a private setter
        /// guarded by Equals, storing before notifying.
        /// </summary>
        public ICommand SearchCharityPressedCommand
        {
            get => _SearchCharityPressedCommand;
            private set
            {
                if (Equals(_SearchCharityPressedCommand, value))
                {
                    return;
                }

                _SearchCharityPressedCommand = value;
                OnPropertyChanged();
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
