/*
 * Dialog that shows one offer by switching between a regular and a unique offer view. Repaint
 * picks the view from the offer's runtime type and passes the offer to it. UpdateTimer feeds only
 * the regular view, and both buttons just close the dialog. IsOpened is a static query against the
 * navigation stack.
 */
using System;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Shared;
using UINavigator.Core;
using UnityEngine;

#pragma warning disable CS0618 // Тип или член устарел

namespace Assets.Scripts.Offers.UI {
    internal class OfferSaleDialog : BaseUIView {
        [SerializeField]
        private RegularOfferView _regularOfferView;
        [SerializeField]
        private UniqueOfferView _uniqueOfferView;

        //---------------  PUBLIC ------------------

        public static bool IsOpened() {
            // Before the navigation controller exists nothing can be open, so the method falls
            // through to false.
            if (NavigationController.IsInitialized) {
                // Search by commands
                foreach (var command in NavigationController.Instance.Commands) {
                    if (command.View is OfferSaleDialog) {
                        return true;
                    }
                }

                // Search by current
                if (NavigationController.Instance.CurrentView != null
                    && NavigationController.Instance.CurrentView is OfferSaleDialog) {
                    return true;
                }
            }

            return false;
        }

        public void UpdateTimer(TimeSpan value) {
            _regularOfferView.UpdateTimer(value);
        }

        public void Repaint(Offer offer) {
            // A null offer matches neither type check and takes the last branch: the failure is
            // logged remotely and the dialog closes.
            if (offer is RegularOffer) {
                _regularOfferView.Show();
                _uniqueOfferView.Hide();
                _regularOfferView.Repaint(offer);
            } else if( offer is ImmediateOffer) {
                _regularOfferView.Hide();
                _uniqueOfferView.Show();
                _uniqueOfferView.Repaint(offer);
            } else {
                Assets.Scripts.Logs.RemoteLogger.Instance.LogException(new Exception("OfferSaleDialog :: UI logic for passed offer type not implemented!"), string.Empty);
                Close();
            }
        }

        public void OnCloseButtonClick() {
            Close();
        }

        public void OnBuyButtonClick() {
            Close();
        }
    }
}
