// Functions the .NET code calls through IJSRuntime. Scripts rendered by components do not run,
// so the page loads these from here.

window.getUserAgent = () => navigator.userAgent;

// Adds the Google Analytics 4 script once; the element id keeps repeated calls from adding more.
window.loadGoogleAnalytics4 = async (measurementId, scriptId) => {
    if (!document.getElementById(scriptId)) {
        const script = document.createElement('script');
        script.id = scriptId;
        script.async = true;
        script.src = `https://www.googletagmanager.com/gtag/js?id=${measurementId}`;
        document.head.appendChild(script);

        script.onload = () => {
            window.dataLayer = window.dataLayer || [];
            function gtag() {
                dataLayer.push(arguments);
            }
            gtag('js', new Date());
            gtag('config', measurementId);
        };
    }
};

window.unloadGoogleAnalytics4 = async (measurementId, scriptId) => {
    const ga4Script = document.getElementById(scriptId);
    if (ga4Script) {
        ga4Script.parentNode.removeChild(ga4Script);
    }

    window.dataLayer = [];
};
