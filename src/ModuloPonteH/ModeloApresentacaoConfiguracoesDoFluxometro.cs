/*
 * Exposes a spraying application model and a boolean flag as bindable properties, raising a change
 * notification only when a value actually differs. Its run start and finish steps do no work and
 * complete at once. The message bus and dialog given at construction are kept in read-only fields.
 */
using System.Threading.Tasks;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.ModuloPonteH
{
    public class ModeloApresentacaoConfiguracoesDoFluxometro : PresentationModelBase<Void, Void>
    {
        private readonly Bus bus;
        private readonly MessageDialog messageDialog;

        private ModeloAplicacaoControladorPulverizacaoPonteH modeloAplicacaoControladorPulverizacaoPonteH;
        private bool ccc;

        public ModeloApresentacaoConfiguracoesDoFluxometro(
            Bus bus,
            MessageDialog messageDialog,
            ModeloAplicacaoControladorPulverizacaoPonteH modeloAplicacaoControladorPulverizacaoPonteH
        )
        {
            this.bus = bus;
            this.messageDialog = messageDialog;
            // Assigning through the property means a non-null model raises a change notification
            // during construction, while null matches the field's default and raises nothing.
            ModeloAplicacaoControladorPulverizacaoPonteH = modeloAplicacaoControladorPulverizacaoPonteH;
        }

        public ModeloAplicacaoControladorPulverizacaoPonteH ModeloAplicacaoControladorPulverizacaoPonteH
        {
            get => modeloAplicacaoControladorPulverizacaoPonteH;
            set
            {
                // object.Equals copes with null on either side and uses the value's own equality,
                // so an equal but distinct instance neither replaces the stored one nor notifies.
                if (object.Equals(modeloAplicacaoControladorPulverizacaoPonteH, value))
                    return;

                modeloAplicacaoControladorPulverizacaoPonteH = value;
                OnPropertyChanged(nameof(ModeloAplicacaoControladorPulverizacaoPonteH));
            }
        }

        public bool Ccc
        {
            get => ccc;
            set
            {
                // Writing the same value is ignored, so bound views are not notified needlessly.
                if (ccc == value)
                    return;

                ccc = value;
                OnPropertyChanged(nameof(Ccc));
            }
        }

        /// <summary>
        /// Nothing to release, so a completed task is returned.
        /// </summary>
        protected override Task OnRunFinishing()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// The input is ignored and nothing is prepared before the run.
        /// </summary>
        protected override Task OnRunStarting(Void input)
        {
            return Task.CompletedTask;
        }
    }
}
