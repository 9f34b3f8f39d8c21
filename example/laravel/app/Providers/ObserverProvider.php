<?php

namespace App\Providers;

use Illuminate\Support\ServiceProvider;

class ObserverProvider extends ServiceProvider
{
    public function boot()
    {
        //<------ observer↑
    }
}
